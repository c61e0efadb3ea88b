namespace PRT.Printer
{
    /// <summary>
    /// Hardware information commands, in the GS ( E family.
    /// </summary>
    public static class Command
    {
        /// <summary>
        /// fn 04, d = 01: the printer answers its 4 hardware bytes.
        /// </summary>
        public static readonly byte[] GetHardwareCommandInfo = { 0x1d, 0x28, 0x45, 0x02, 0x00, 0x04, 0x01 };

        /// <summary>
        /// fn 03, d = 01 and the 8 bytes that follow; bytes 4..7 become the hardware bytes.
        /// </summary>
        public static readonly byte[] SetHardwareCommandInfo = { 0x1d, 0x28, 0x45, 0x0a, 0x00, 0x03, 0x01 };
    }
}
