/*
 * Shared helpers for a plain message box and for text replacement.
 */
using System.Windows.Forms;

namespace PRT.Printer
{
    public static class GlobalCmnVar
    {
        public static void ShowDefMsg(string msg)
        {
            MessageBox.Show(msg);
        }

        /// <summary>
        /// Replaces every occurrence of oldValue.
        /// </summary>
        public static string StringFullReplace(string str, string oldValue, string newValue)
        {
            // string.Replace throws on a null or empty oldValue, and a null newValue removes each
            // match.
            return str.Replace(oldValue, newValue);
        }
    }
}
