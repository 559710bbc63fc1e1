namespace Common
{
    /// <summary>
    /// Entry mode of a save. Names that mean one mode share one value, since the business and
    /// data layers test different spellings.
    /// </summary>
    public enum EntryEnum
    {
        New = 0,
        NEW = New,
        ADDNEW = New,
        Add = New,
        AddNewMode = New,
        Insert = New,
        Modify = 1,
        MODIFY = Modify,
        Edit = Modify,
        EDIT = Modify,
        EditMode = Modify,
        Update = Modify,
        Delete = 2,
        DELETE = Delete,
        Operative = 3
    }
}
