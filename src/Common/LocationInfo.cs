/*
 * Holds the branch's book-begin and year-start dates as strings.
 */
namespace Common
{
    /// <summary>The logged-in branch.</summary>
    public class LocationInfo
    {
        public string bookBeginDT { get; set; }
        public string yearStartDt { get; set; }
    }
}
