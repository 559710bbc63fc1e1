using System.Data;

namespace Common
{
    /// <summary>
    /// Validation messages gathered by a save: one row per failure, field (or message code) and text.
    /// </summary>
    public class ErrorData : DataTable
    {
        public const string FIELD_FLD = "Field";
        public const string MESSAGE_FLD = "Message";

        public ErrorData() : base("ErrorData")
        {
            Columns.Add(FIELD_FLD, typeof(string));
            Columns.Add(MESSAGE_FLD, typeof(string));
        }
    }
}
