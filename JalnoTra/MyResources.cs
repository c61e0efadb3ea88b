/*
 * Fixed message texts; the tests tell a saved setting from a refused USB mode by comparing the
 * shown messages with SavingSettingOK and CodePageFailure.
 */
namespace JalnoTra
{
    /// <summary>
    /// The program's string resources.
    /// </summary>
    public static class MyResources
    {
        public const string SavingSettingOK = "The setting was saved.";
        public const string CodePageFailure = "The printer did not take the setting.";
        public const string USBSettingError = "The printer did not answer the USB interface mode.";
    }
}
