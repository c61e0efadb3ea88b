using System.Text;

namespace PRT.Printer
{
    /// <summary>
    /// Key values of the printer, sent with the setkey and getkey words.
    /// </summary>
    public class Command_Key
    {
        /// <summary>
        /// USB interface mode of the models in GlobalConst.KeyCMD: 1 virtual serial, 0 USB printer.
        /// </summary>
        public const ushort PARA_usb_interface_select = 0x0021;

        private readonly BasePrinter printer;

        public Command_Key(BasePrinter printer)
        {
            this.printer = printer;
        }

        /// <summary>
        /// Returns whether the printer took the value (answer 06 type 00).
        /// </summary>
        public bool SetVal(byte type, ushort key, byte value)
        {
            Send("setkey", type, key, 1, value);
            byte[] answer = new byte[3];
            return printer.ReadData(ref answer) == 3 && answer[2] == 0x00;
        }

        /// <summary>
        /// Returns whether the printer answered the value (06 type 00 len data).
        /// </summary>
        public bool GetVal(byte type, ushort key, ref byte value)
        {
            Send("getkey", type, key);
            byte[] answer = new byte[5];
            if (printer.ReadData(ref answer) != 5 || answer[2] != 0x00)
                return false;
            value = answer[4];
            return true;
        }

        private void Send(string word, byte type, ushort key, params byte[] data)
        {
            byte[] head = Encoding.ASCII.GetBytes(PrinterGDS.Begin_CMD + word + "\r\n");
            byte[] command = new byte[head.Length + 3 + data.Length];
            head.CopyTo(command, 0);
            command[head.Length] = type;
            command[head.Length + 1] = (byte)(key & 0xff);
            command[head.Length + 2] = (byte)(key >> 8);
            data.CopyTo(command, head.Length + 3);
            printer.WriteData(command, command.Length);
        }
    }
}
