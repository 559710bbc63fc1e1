namespace Common
{
    /// <summary>Settings common to all users.</summary>
    public class GeneralSetting
    {
        /// <summary>Regional language code of the K (vernacular) tables.</summary>
        public string lang { get; set; }
    }
}
