using System.Data;

namespace SmUtils
{
    /// <summary>Row helpers for DataTables.</summary>
    public static class TableHelper
    {
        /// <summary>Marks the rows deleted (added rows simply go).</summary>
        public static void deleteRows(DataRow[] rows)
        {
            foreach (DataRow row in rows)
            {
                if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached) row.Delete();
            }
        }

        public static void deleteRows(DataTable table)
        {
            deleteRows(table.Select());
        }
    }
}
