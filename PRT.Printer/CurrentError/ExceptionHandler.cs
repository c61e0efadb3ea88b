using System;
using System.Windows.Forms;

namespace PRT.Printer.CurrentError
{
    public static class ExceptionHandler
    {
        /// <summary>
        /// Tells the user what went wrong.
        /// </summary>
        public static void ProcessException(Form owner, Exception ex)
        {
            MessageBox.Show(owner, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
