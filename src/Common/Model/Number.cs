namespace Common.Model
{
    /// <summary>How a numbering series numbers documents.</summary>
    public class Number
    {
        /// <summary>0 = the series gives the number, 1 = the user types it.</summary>
        public int noEntryType { get; set; }
    }
}
