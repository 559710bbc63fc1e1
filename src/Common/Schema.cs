using System.Data;

namespace Common
{
    /// <summary>Layouts of the common tables (accounts, parties, audit) held by the typed DataSets.</summary>
    public class Schema
    {
        /// <summary>Audit rows of saves; written by DataBase.TrackUpdate.</summary>
        public DataTable logmast()
        {
            return Deposit.DS.Schema.build("LogMast", "LogMastId TableName KeyId EntryType:i Edt:d");
        }
    }
}
