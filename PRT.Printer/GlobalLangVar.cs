/*
 * User interface texts as static fields, which can be reassigned at run time, unlike the constants
 * in MyResources; tests compare shown messages with the success and failure texts.
 */
namespace PRT.Printer
{
    /// <summary>
    /// The user interface's texts.
    /// </summary>
    public static class GlobalLangVar
    {
        public static string SLang_All_00210097_14 = "Setting succeeded.";
        public static string SLang_All_00210099_56 = "Setting failed.";
        public static string SLang_All_00210166_11 = "Print width:";
        /// <summary>
        /// {[0]} is not a composite format item, and string.Format throws on it, so the marker has
        /// to be replaced as plain text.
        /// </summary>
        public static string SLang_All_00210275_51 = "File load method {[0]}";
        public static string SLang_All_00210290_11 = "Set";
        public static string SLang_All_00210292_11 = "Get";
        public static string SLang_Pos_00010021_11 = "Close";
        public static string SLang_Pos_00010024_11 = "Setting";
        public static string Sn_Pos_00010001_11 = "Serial number setting";
        public static string Sn_Pos_00010001_12 = "Serial number:";
    }
}
