namespace FuncLib
{
    /// <summary>
    /// Timezone description and UTC offset (in minutes) of a computer, as <see cref="FLibComputer.GetTimeZoneInfo()"/> reads them from Win32_TimeZone.
    /// </summary>
    public struct TimeZoneInfo
    {
        /// <summary>
        /// Free text as read, not a time zone id.
        /// </summary>
        public string Description;
        /// <summary>
        /// Minutes, not hours: a two-hour offset has magnitude 120.
        /// </summary>
        public int Bias;
    }
}
