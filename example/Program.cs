/*
 * Builds a five-parameter AddOrder command and prints the INSERT text that Save makes for it. It
 * then loads the command back from ConnvertToString's text and prints each parameter's name, type
 * and value.
 */
using System;
using System.Data;
using System.Data.SqlClient;

class Program
{
    static void Main()
    {
        SqlCommand cmd = new SqlCommand("AddOrder");
        cmd.Parameters.Add("@Customer", SqlDbType.NVarChar).Value = "O'Neil";
        cmd.Parameters.Add("@Quantity", SqlDbType.Int).Value = 3;
        cmd.Parameters.Add("@Price", SqlDbType.Money).Value = 19.99m;
        cmd.Parameters.Add("@OrderedOn", SqlDbType.DateTime).Value = new DateTime(2026, 12, 13);
        cmd.Parameters.Add("@Paid", SqlDbType.Bit).Value = true;

        Console.WriteLine(SerializeIT.SerializeIT.Save(cmd, "Orders"));

        // Load rebuilds a separate SqlCommand, so the printed lines show what survives the round
        // trip, such as NVarChar printing as VarChar.
        SqlCommand loaded = SerializeIT.SerializeIT.Load(SerializeIT.SerializeIT.ConnvertToString(cmd));
        Console.WriteLine(loaded.CommandText + " (" + loaded.CommandType + ")");
        foreach (SqlParameter p in loaded.Parameters)
            Console.WriteLine("  " + p.ParameterName + " " + p.SqlDbType + " = " + p.Value);
    }
}
