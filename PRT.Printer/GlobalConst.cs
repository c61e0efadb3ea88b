namespace PRT.Printer
{
    /// <summary>
    /// Model lists, each framed by commas so that ",name," finds a whole name.
    /// </summary>
    public static class GlobalConst
    {
        /// <summary>
        /// Models whose settings are key values (Command_Key).
        /// </summary>
        public static string KeyCMD = ",KP-200,KP-300,";

        /// <summary>
        /// Models that answer 37 20 00 to entering user setting mode.
        /// </summary>
        public static string IsUSBSetRead372000 = ",LP-370,LP-372,";
    }
}
