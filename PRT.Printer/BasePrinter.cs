using System;
using System.Net.Sockets;

namespace PRT.Printer
{
    /// <summary>
    /// The printer, reached over its network port (one TCP connection).
    /// </summary>
    public partial class BasePrinter
    {
        /// <summary>
        /// How long one read waits for the printer's answer, in milliseconds.
        /// </summary>
        public const int ReadTimeout = 1000;

        private readonly string address;
        private readonly int port;
        private TcpClient client;
        private NetworkStream stream;

        public BasePrinter(string modelName, string address, int port)
        {
            ModelName = modelName;
            this.address = address;
            this.port = port;
        }

        public string ModelName { get; private set; }

        public bool IsPortOpen
        {
            get { return client != null && client.Connected; }
        }

        public void OpenPort()
        {
            client = new TcpClient(address, port);
            stream = client.GetStream();
        }

        public void ClosePort()
        {
            if (client != null)
                client.Close();
            client = null;
            stream = null;
        }

        public void WriteData(byte[] data, int count)
        {
            stream.Write(data, 0, count);
        }

        public int ReadData(ref byte[] buffer)
        {
            return ReadData(ref buffer, 0, buffer.Length, 0, false);
        }

        public int ReadData(ref byte[] buffer, int offset, int count, int retry)
        {
            return ReadData(ref buffer, offset, count, retry, false);
        }

        /// <summary>
        /// Waits for count bytes, one read timeout and then retry more, and returns how many came.
        /// With throwOnTimeout, fewer than count bytes throw a TimeoutException.
        /// </summary>
        public int ReadData(ref byte[] buffer, int offset, int count, int retry, bool throwOnTimeout)
        {
            DateTime deadline = DateTime.Now.AddMilliseconds(ReadTimeout * (retry + 1));
            int read = 0;
            while (read < count && WaitData(deadline))
            {
                int n = stream.Read(buffer, offset + read, count - read);
                if (n == 0)
                    break;
                read += n;
            }
            if (read < count && throwOnTimeout)
                throw new TimeoutException("The printer did not answer.");
            return read;
        }

        /// <summary>
        /// Reads what the printer answers, up to count bytes, without waiting for all of them.
        /// </summary>
        public int ReadDataS(ref byte[] buffer, int offset, int count)
        {
            if (!WaitData(DateTime.Now.AddMilliseconds(ReadTimeout)))
                return 0;
            return stream.Read(buffer, offset, count);
        }

        /// <summary>
        /// Drops the bytes still waiting from earlier answers.
        /// </summary>
        public void ReadOldData()
        {
            byte[] old = new byte[256];
            while (stream.DataAvailable)
                stream.Read(old, 0, old.Length);
        }

        public byte[] GetPrinterHardwareInfo(byte[] command)
        {
            ReadOldData();
            WriteData(command, command.Length);
            byte[] info = new byte[4];
            ReadData(ref info, 0, info.Length, 0, true);
            return info;
        }

        public void SetPrinterHardwareInfo(byte[] data, byte[] command)
        {
            WriteData(command, command.Length);
            WriteData(data, data.Length);
        }

        private bool WaitData(DateTime deadline)
        {
            int wait = (int)(deadline - DateTime.Now).TotalMilliseconds;
            return wait > 0 && client.Client.Poll(wait * 1000, SelectMode.SelectRead);
        }
    }
}
