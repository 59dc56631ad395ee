/*
 * Uses xUnit to check that a SqlCommand survives ConnvertToString followed by Load, and that Save
 * wraps that text in an INSERT into InternetQueries. It also checks how Load maps types, nulls and
 * malformed input. Command builds a GetOrders command, P builds one typed parameter, and RoundTrip
 * chains the two conversions, so each test only lists parameters and expected results.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Xunit;

public class SerializeITTests
{
    static SqlCommand Command(params SqlParameter[] parameters)
    {
        SqlCommand cmd = new SqlCommand("GetOrders");
        cmd.Parameters.AddRange(parameters);
        return cmd;
    }

    static SqlCommand RoundTrip(params SqlParameter[] parameters)
    {
        return SerializeIT.SerializeIT.Load(SerializeIT.SerializeIT.ConnvertToString(Command(parameters)));
    }

    static SqlParameter P(string name, SqlDbType type, object value)
    {
        return new SqlParameter(name, type) { Value = value };
    }

    [Fact]
    public void ConnvertToStringLoadsBackAsTypedStoredProcedure()
    {
        DateTime when = new DateTime(2026, 1, 2, 3, 4, 5);
        SqlCommand cmd = RoundTrip(
            P("@Name", SqlDbType.VarChar, "O'Neil"), P("@Id", SqlDbType.Int, 5), P("@When", SqlDbType.DateTime, when),
            P("@Rate", SqlDbType.Decimal, 2.5m), P("@Cost", SqlDbType.Money, 9.75m), P("@Big", SqlDbType.BigInt, 5000000000L),
            P("@On", SqlDbType.Bit, true));

        // The source command keeps SqlCommand's default Text type, so Load has to set
        // StoredProcedure itself.
        Assert.Equal(CommandType.StoredProcedure, cmd.CommandType);
        Assert.Equal("GetOrders", cmd.CommandText);
        // Bit true is expected back as a boxed int 1, not a bool; Assert.Equal on objects would
        // fail on a bool or a long.
        object[] expected = { "O'Neil", 5, when, 2.5m, 9.75m, 5000000000L, 1 };
        SqlDbType[] types = { SqlDbType.VarChar, SqlDbType.Int, SqlDbType.DateTime, SqlDbType.Decimal, SqlDbType.Money, SqlDbType.BigInt, SqlDbType.Bit };
        Assert.Equal(expected.Length, cmd.Parameters.Count);
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(types[i], cmd.Parameters[i].SqlDbType);
            Assert.Equal(expected[i], cmd.Parameters[i].Value);
        }
    }

    [Fact]
    public void SaveGivesInsertWhoseQueryLoadsBack()
    {
        SqlCommand cmd = Command(P("@Id", SqlDbType.Int, 7));
        string query = SerializeIT.SerializeIT.ConnvertToString(cmd);
        string sql = SerializeIT.SerializeIT.Save(cmd, "M1");

        Assert.Equal("Insert into InternetQueries (ModuleID,Query) values('M1','" + query + "')", sql);
        // Splitting on quotes gives "Insert … values(", "M1", ",", the query and ")", so index 3
        // is the query; this only holds while neither module id nor query contains a quote.
        Assert.Equal(7, SerializeIT.SerializeIT.Load(sql.Split('\'')[3]).Parameters["@Id"].Value);
    }

    [Fact]
    public void SaveDoublesQuotesInModuleIdAndTakesNullAsEmpty()
    {
        SqlCommand cmd = Command();
        // A quote in the module id is doubled for SQL, and a null id yields empty quotes.
        Assert.StartsWith("Insert into InternetQueries (ModuleID,Query) values('O''Brien','", SerializeIT.SerializeIT.Save(cmd, "O'Brien"));
        Assert.StartsWith("Insert into InternetQueries (ModuleID,Query) values('','", SerializeIT.SerializeIT.Save(cmd, null));
    }

    [Theory]
    [InlineData(SqlDbType.NVarChar, SqlDbType.VarChar)]
    [InlineData(SqlDbType.SmallInt, SqlDbType.Int)]
    [InlineData(SqlDbType.TinyInt, SqlDbType.Int)]
    [InlineData(SqlDbType.SmallMoney, SqlDbType.Money)]
    public void LoadTakesTypeNamesThatHoldAnother(SqlDbType given, SqlDbType loaded)
    {
        // The value is passed as the string "7" for every type, so only its ToString is compared
        // after the mapped type.
        SqlParameter p = RoundTrip(P("@X", given, "7")).Parameters[0];
        Assert.Equal(loaded, p.SqlDbType);
        Assert.Equal("7", p.Value.ToString());
    }

    [Fact]
    public void LoadKeepsTypeWithoutBranchWithItsText()
    {
        Guid id = Guid.NewGuid();
        SqlCommand cmd = RoundTrip(
            P("@Guid", SqlDbType.UniqueIdentifier, id), P("@Id", SqlDbType.Int, 3));
        // UniqueIdentifier keeps its type but its value comes back as the Guid's string, while the
        // Int after it still loads as 3.
        Assert.Equal(SqlDbType.UniqueIdentifier, cmd.Parameters["@Guid"].SqlDbType);
        Assert.Equal(id.ToString(), cmd.Parameters["@Guid"].Value);
        Assert.Equal(3, cmd.Parameters["@Id"].Value);
    }

    [Fact]
    public void NullAndDbNullComeBackAsEmptyTextOrDbNull()
    {
        SqlCommand cmd = RoundTrip(
            P("@A", SqlDbType.VarChar, null), P("@B", SqlDbType.VarChar, DBNull.Value),
            P("@C", SqlDbType.Int, null), P("@D", SqlDbType.DateTime, DBNull.Value), P("@E", SqlDbType.Bit, null),
            P("@F", SqlDbType.Float, null), P("@G", SqlDbType.NChar, null));
        // The text types VarChar and NChar turn null and DBNull into an empty string, while Int,
        // DateTime, Bit and Float give DBNull.
        Assert.Equal("", cmd.Parameters["@A"].Value);
        Assert.Equal("", cmd.Parameters["@B"].Value);
        Assert.Equal(DBNull.Value, cmd.Parameters["@C"].Value);
        Assert.Equal(DBNull.Value, cmd.Parameters["@D"].Value);
        Assert.Equal(DBNull.Value, cmd.Parameters["@E"].Value);
        Assert.Equal(DBNull.Value, cmd.Parameters["@F"].Value);
        Assert.Equal("", cmd.Parameters["@G"].Value);
    }

    [Fact]
    public void LoadThrowsOnTextThatIsNotASavedCommand()
    {
        // Text that isn't base64 fails at decoding with FormatException.
        Assert.Throws<FormatException>(() => SerializeIT.SerializeIT.Load("not base64!"));
        // A valid base64 BinaryFormatter stream of another type, here a Version, must raise
        // SerializationException, so decoding alone isn't enough to pass.
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new Version(1, 2));
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SerializeIT.SerializeIT.Load(Convert.ToBase64String(stream.ToArray())));
    }
}
