/*
 * Builds each request as ASCII text, Begin_CMD then the word then CR LF, and writes it in one
 * call. SetVal then reads one acknowledge byte, GetVal copies the raw answer into the caller's
 * buffer, and DoActive reads nothing.
 */
using System.Text;

namespace PRT.Printer
{
    /// <summary>
    /// Named parameters and actions of the printer, sent as ESC FS &amp; " V1 " words.
    /// </summary>
    public class PrinterGDS
    {
        public const string Begin_CMD = "\x1B\x1C& V1 ";
        public const string PARA_print_width = "print_width";
        public const string DO_reset_printer = "reset_printer";
        public const string DO_save_param_zone = "save_param_zone";

        private readonly BasePrinter printer;

        public PrinterGDS(BasePrinter printer)
        {
            this.printer = printer;
        }

        public void GetVal(string name, ref byte[] value, int length)
        {
            Send("getval " + name);
            // One wait of ReadTimeout with no retry; the count read is dropped, so after a short
            // answer the rest of value keeps its old bytes.
            printer.ReadData(ref value, 0, length, 0);
        }

        /// <summary>
        /// Returns whether the printer acknowledged the value (06).
        /// </summary>
        public bool SetVal(string name, string value)
        {
            Send("setval " + name + " " + value);
            byte[] ack = new byte[1];
            // A timeout gives 0 bytes read and so false, as does any answer byte other than 06.
            return printer.ReadData(ref ack) == 1 && ack[0] == 0x06;
        }

        public void DoActive(string action)
        {
            Send("do " + action);
        }

        private void Send(string word)
        {
            // Encoding.ASCII turns each non-ASCII character in name or value into '?', so such
            // text reaches the printer changed.
            byte[] command = Encoding.ASCII.GetBytes(Begin_CMD + word + "\r\n");
            printer.WriteData(command, command.Length);
        }
    }
}
