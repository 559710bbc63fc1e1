namespace Common
{
    /// <summary>Activity state of an account (AcExtra.ActiveType, AcActiveState.ActiveType).</summary>
    public enum ActiveType
    {
        Active = 0,
        InActive = 1,
        Dormant = 2,
        /// <summary>Auto-renewal closed (stopped); the account itself stays in its state.</summary>
        Close = 8
    }
}
