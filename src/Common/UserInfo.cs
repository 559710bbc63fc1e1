namespace Common
{
    /// <summary>The logged-in user.</summary>
    public class UserInfo
    {
        /// <summary>Working date of the session.</summary>
        public string today { get; set; }
    }
}
