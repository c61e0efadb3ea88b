namespace PRT.Printer
{
    public static class GlobalDalnerixVar
    {
        /// <summary>
        /// Trims a language prefix such as "[EN]" from the start of a title.
        /// </summary>
        public static string TrimPreLangStrFromTitle1(string title)
        {
            if (title.StartsWith("[") && title.IndexOf(']') > 0)
                return title.Substring(title.IndexOf(']') + 1);
            return title;
        }
    }
}
