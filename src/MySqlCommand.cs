/*
 * Serializable record holding cmdText and the string arrays Parameters, ParameterDataType and
 * Values.
 */
namespace MySQLCommand
{
    [System.Serializable]
    public class MySqlCommand
    {
        public string cmdText;
        public string[] Parameters;
        public string[] ParameterDataType;
        public string[] Values;
    }
}
