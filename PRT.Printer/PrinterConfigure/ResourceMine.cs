namespace PRT.Printer.PrinterConfigure
{
    public static class ResourceMine
    {
        /// <summary>
        /// A string that the code keeps hidden; nothing of it is recovered, so it stays empty.
        /// </summary>
        public const string String1 = "";
    }
}
