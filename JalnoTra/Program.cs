/*
 * Starts the settings tool: it builds the printer from the ModelName, Address and Port app
 * settings, connects, and shows one modal dialog picked by the first argument. Errors from
 * connecting, picking or running the dialog go to ExceptionHandler with no owner form, and the
 * port is closed afterwards in every case. CreateForm is public so that tests can build a dialog
 * on their own connection and show it without a modal loop.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using PRT.Printer;

namespace JalnoTra
{
    public static class Program
    {
        /// <summary>
        /// Opens the dialog named by the argument (hardware, usb, width or sn) on the printer
        /// that the settings name.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // int.Parse runs before the try, so a missing or non-numeric Port setting is not shown
            // through ExceptionHandler.
            BasePrinter printer = new BasePrinter(ConfigurationManager.AppSettings["ModelName"],
                ConfigurationManager.AppSettings["Address"], int.Parse(ConfigurationManager.AppSettings["Port"]));
            try
            {
                printer.OpenPort();
                // With no argument the empty name reaches CreateForm, which throws, so the user
                // sees the list of dialog names.
                CreateForm(args.Length > 0 ? args[0] : "", printer).ShowDialog();
            }
            catch (Exception ex)
            {
                PRT.Printer.CurrentError.ExceptionHandler.ProcessException(null, ex);
            }
            finally
            {
                // If OpenPort failed, client was never assigned and ClosePort does nothing.
                printer.ClosePort();
            }
        }

        public static Form CreateForm(string dialog, BasePrinter printer)
        {
            switch (dialog)
            {
                case "hardware":
                    return new FormSettingHardware(printer);
                case "usb":
                    // The USB dialog gets its printer through SetPrinter after construction; the
                    // other dialogs take it in their constructor.
                    FormUSBSetting usb = new FormUSBSetting();
                    usb.SetPrinter(printer);
                    return usb;
                case "width":
                    return new FormPaperWidthSetting(printer);
                case "sn":
                    return new FormSnSetting(printer);
            }
            throw new ArgumentException("Name the dialog: hardware, usb, width or sn.");
        }
    }
}
