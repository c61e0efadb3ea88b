// Stand-in for the printer, a device: not its firmware, only what the program's commands need
// (shared/printer-commands.md). It listens on 127.0.0.1, keeps the printer's state in memory,
// plays the model that it is started as and prints a line for each command that it takes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using PRT.Printer;

namespace PrinterStub
{
    public class StubPrinter
    {
        public byte[] Hardware = { 0xFF, 0xFF, 0xFF, 0xFF };
        public byte UsbMode = 0x30;
        public byte PrintWidth = 72;
        public bool ParamZoneSaved;
        public readonly Dictionary<ushort, byte[]> Keys = new Dictionary<ushort, byte[]>();

        private readonly string model;
        private readonly TcpListener listener;
        private Stream stream;

        public StubPrinter(string model, int port)
        {
            this.model = model;
            Keys[Command_Key.PARA_usb_interface_select] = new byte[] { 1 };
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Usage: PrinterStub.exe MODEL [PORT]; the port is 9100 unless named.
        /// </summary>
        public static void Main(string[] args)
        {
            StubPrinter printer = new StubPrinter(args[0], args.Length > 1 ? int.Parse(args[1]) : 9100);
            Console.WriteLine("Stand-in printer " + args[0] + " listening on 127.0.0.1:" + printer.Port);
            printer.Serve();
        }

        /// <summary>
        /// Takes one connection at a time, until Stop.
        /// </summary>
        public void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                using (client)
                {
                    stream = client.GetStream();
                    try
                    {
                        while (true)
                            Take(Next());
                    }
                    catch (IOException)
                    {
                        Say("connection closed");
                    }
                }
            }
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Take(byte first)
        {
            if (first == 0x1d && Expect(0x28, 0x45))
                TakeUserSetting();
            else if (first == 0x1b && Expect(0x1c, 0x26, 0x20, 0x56, 0x31, 0x20))
                TakeWord(ReadLine().Split(' '));
            else if (first != 0x00)
                Say("ignored byte " + first.ToString("X2"));
        }

        private void TakeUserSetting()
        {
            int length = Next() + Next() * 256;
            byte[] d = Read(length);
            switch (d[0])
            {
                case 0x01:
                    Say("enter user setting mode");
                    Answer(GlobalConst.IsUSBSetRead372000.Contains("," + model + ",") ? new byte[] { 0x37, 0x20, 0x00 } : new byte[] { 0x31 });
                    break;
                case 0x0f:
                    UsbMode = d[2];
                    Say("USB interface mode set to " + UsbMode.ToString("X2"));
                    break;
                case 0x10:
                    Say("read USB interface mode");
                    Answer(new byte[] { 0x37, 0x21, 0x10, 0x02, UsbMode, 0x00 });
                    break;
                case 0x02:
                    Say("keep the settings, leave user setting mode");
                    Answer(new byte[] { 0x37, 0x22, 0x00 });
                    break;
                case 0x04:
                    Say("read hardware bytes");
                    Answer(Hardware);
                    break;
                case 0x03:
                    Array.Copy(d, 6, Hardware, 0, 4);
                    Say("hardware bytes set to " + BitConverter.ToString(Hardware));
                    break;
                default:
                    Say("unknown GS ( E function " + d[0].ToString("X2"));
                    break;
            }
        }

        private void TakeWord(string[] word)
        {
            Say(string.Join(" ", word));
            if (word[0] == "setval" && word[1] == PrinterGDS.PARA_print_width)
            {
                int width;
                bool ok = int.TryParse(word[2], out width) && width >= 10 && width <= 72;
                if (ok)
                    PrintWidth = (byte)width;
                Answer(new byte[] { (byte)(ok ? 0x06 : 0x15) });
            }
            else if (word[0] == "getval" && word[1] == PrinterGDS.PARA_print_width)
                Answer(new byte[] { PrintWidth });
            else if (word[0] == "do" && (word[1] == PrinterGDS.DO_reset_printer || word[1] == PrinterGDS.DO_save_param_zone))
                ParamZoneSaved |= word[1] == PrinterGDS.DO_save_param_zone;
            else if (word[0] == "setkey")
            {
                byte type = Next();
                ushort key = (ushort)(Next() + Next() * 256);
                byte[] data = Read(Next());
                if (data.Length > 0)
                    Keys[key] = data;
                Say("key " + key.ToString("X4") + (data.Length > 0 ? " set to " + BitConverter.ToString(data) : " refused"));
                Answer(new byte[] { 0x06, type, (byte)(data.Length > 0 ? 0x00 : 0x01) });
            }
            else if (word[0] == "getkey")
            {
                byte type = Next();
                ushort key = (ushort)(Next() + Next() * 256);
                byte[] data;
                if (Keys.TryGetValue(key, out data))
                {
                    Answer(new byte[] { 0x06, type, 0x00, (byte)data.Length });
                    Answer(data);
                }
                else
                    Answer(new byte[] { 0x06, type, 0x01 });
            }
            else
                Answer(new byte[] { 0x15 });
        }

        private bool Expect(params byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                byte got = Next();
                if (got != b)
                {
                    Say("unexpected byte " + got.ToString("X2"));
                    return false;
                }
            }
            return true;
        }

        private string ReadLine()
        {
            StringBuilder line = new StringBuilder();
            while (!line.ToString().EndsWith("\r\n"))
                line.Append((char)Next());
            return line.ToString(0, line.Length - 2);
        }

        private byte[] Read(int count)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
                data[i] = Next();
            return data;
        }

        private byte Next()
        {
            int b = stream.ReadByte();
            if (b < 0)
                throw new EndOfStreamException();
            return (byte)b;
        }

        private void Answer(byte[] answer)
        {
            stream.Write(answer, 0, answer.Length);
        }

        private void Say(string text)
        {
            Console.WriteLine(model + ": " + text);
        }
    }
}
