/*
 * NUnit tests that drive each dialog through Program.CreateForm against a StubPrinter on a
 * loopback port, clicking buttons and reading controls, then checking both the shown messages and
 * the stub's in-memory state. The stub serves on a background thread, so answers arrive while the
 * test thread runs the dialog. A WinForms timer closes message boxes; the modal loop of a message
 * box keeps that timer ticking. SetUp and TearDown give each test a fresh message list, timer,
 * stub and connection.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JalnoTra;
using NUnit.Framework;
using PRT.Printer;
using PrinterStub;

namespace JalnoTra.Tests
{
    /// <summary>
    /// The dialogs as the program opens them (Program.CreateForm), on the stand-in printer.
    /// Message boxes are closed by a timer, and their texts kept in messages.
    /// </summary>
    [TestFixture]
    public class JalnoTraTests
    {
        private StubPrinter stub;
        private BasePrinter printer;
        private List<string> messages;
        private System.Windows.Forms.Timer closer;

        [SetUp]
        public void SetUp()
        {
            messages = new List<string>();
            closer = new System.Windows.Forms.Timer();
            closer.Interval = 50;
            closer.Tick += CloseMessageBoxes;
            closer.Start();
        }

        [TearDown]
        public void TearDown()
        {
            closer.Stop();
            // OpenForms copies the collection first, because disposing a form changes
            // Application.OpenForms during the loop; disposing every open form leaves no dialog to
            // the next test.
            foreach (Form form in OpenForms())
                form.Dispose();
            if (printer != null)
                printer.ClosePort();
            // Closing the port first ends the stub's read with EndOfStreamException, an
            // IOException it catches; stopping the listener then makes its next AcceptTcpClient
            // throw, so Serve returns.
            if (stub != null)
                stub.Stop();
        }

        [Test]
        public void FileLoadMethodsReplaceWhatTheListHeld()
        {
            Dictionary<string, string> methods = new Dictionary<string, string> { { "0", "old" }, { "x", "old" } };
            // No port is opened before the call, and the expected dictionary holds only keys 0 and
            // 1, so the old x entry must be gone, not kept beside the new ones.
            new BasePrinter("KP-200", "127.0.0.1", 9100).GetFileLoadMethodInfo(ref methods);
            CollectionAssert.AreEqual(new Dictionary<string, string> { { "0", "File load method 1" }, { "1", "File load method 2(UTF-8)" } }, methods);
        }

        [Test]
        public void HardwareOptionsAreWrittenAndReadBack()
        {
            Form form = Open("KP-200", "KP-200", "hardware");
            string[] combos = { "cmbBlackMarkSensor", "cmbOpenLidSensor", "cmbHasCute", "cmbIsFiscal", "cmbPrintWidth" };
            int[] mix = { 1, 0, 1, 0, 1 };
            for (int i = 0; i < combos.Length; i++)
                Find<ComboBox>(form, combos[i]).SelectedIndex = mix[i];
            Find<Button>(form, "btnWrite").PerformClick();
            Assert.AreEqual(new[] { MyResources.SavingSettingOK }, messages);

            // Every combo is set back to index 0 before the read, so matching mix afterwards can
            // only come from the bytes stored in the stub.
            foreach (string combo in combos)
                Find<ComboBox>(form, combo).SelectedIndex = 0;
            Find<Button>(form, "btnRead").PerformClick();
            for (int i = 0; i < combos.Length; i++)
                Assert.AreEqual(mix[i], Find<ComboBox>(form, combos[i]).SelectedIndex, combos[i]);
        }

        [Test]
        public void HardwareWithNoAnswerShowsTheErrorAndDisablesWrite()
        {
            // Port 0 lets the system pick a free port; the listener never accepts, yet the TCP
            // connect still completes through its backlog, so the printer is connected but nothing
            // answers.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            printer = new BasePrinter("KP-200", "127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port);
            printer.OpenPort();
            // The test expects the error while the dialog is built, with no Show call; with retry
            // 0 the read gives up after ReadTimeout, 1000 ms.
            Form form = Program.CreateForm("hardware", printer);
            silent.Stop();
            StringAssert.StartsWith("(ERRNO:20210201_092001)", messages[0]);
            Assert.IsFalse(Find<Button>(form, "btnWrite").Enabled);
        }

        /// <summary>
        /// KP-200 is listed in GlobalConst.KeyCMD, LP-370 in IsUSBSetRead372000, and LP-100 in
        /// neither.
        /// </summary>
        [TestCase("KP-200")]
        [TestCase("LP-370")]
        [TestCase("LP-100")]
        public void UsbModeIsSetAndReadBack(string model)
        {
            Form form = Open(model, model, "usb");
            Assert.IsTrue(Find<RadioButton>(form, "rdoVS").Checked);
            Find<RadioButton>(form, "rdoUSB").Checked = true;
            Find<Button>(form, "btnSetting").PerformClick();
            Assert.AreEqual(new[] { MyResources.SavingSettingOK }, messages);

            form.Close();
            // A new dialog on the same connection has to read the mode back from the stub's state,
            // not from the closed form.
            form = Program.CreateForm("usb", printer);
            form.Show();
            Assert.IsTrue(Find<RadioButton>(form, "rdoUSB").Checked);
        }

        [Test]
        public void UsbModeStaysWhenThePrinterAnswersOtherwise()
        {
            // The stub plays LP-370, which answers 37 20 00 to entering user setting mode, while
            // the program is told LP-100, which is not in IsUSBSetRead372000; the failure text is
            // expected and UsbMode stays at its start value 0x30.
            Form form = Open("LP-370", "LP-100", "usb");
            Find<RadioButton>(form, "rdoUSB").Checked = true;
            Find<Button>(form, "btnSetting").PerformClick();
            Assert.AreEqual(new[] { MyResources.CodePageFailure }, messages);
            Assert.AreEqual(0x30, stub.UsbMode);
        }

        [Test]
        public void PrintWidthIsSetAndReadBack()
        {
            Form form = Open("KP-200", "KP-200", "width");
            TextBox width = Find<TextBox>(form, "textBox1");
            // 72 is the stub's starting PrintWidth, so the dialog must have read it on opening.
            Assert.AreEqual("72", width.Text);
            width.Text = "48";
            Find<Button>(form, "BtnSet").PerformClick();
            Assert.AreEqual(new[] { GlobalLangVar.SLang_All_00210097_14 }, messages);

            // The box is emptied first so that 48 can only come from the getval answer.
            width.Text = "";
            Find<Button>(form, "BtnGet").PerformClick();
            Assert.AreEqual("48", width.Text);
        }

        /// <summary>
        /// 9 and 73 lie just outside the range 10 to 72; the expected texts are the dialog's own
        /// messages.
        /// </summary>
        [TestCase("9", "宽度最小可输入10，请重新输入")]
        [TestCase("73", "宽度最大可输入72，请重新输入")]
        public void PrintWidthOutOfRangeIsNotSent(string value, string message)
        {
            Form form = Open("KP-200", "KP-200", "width");
            Find<TextBox>(form, "textBox1").Text = value;
            Find<Button>(form, "BtnSet").PerformClick();
            Assert.AreEqual(new[] { message }, messages);
            Assert.AreEqual(72, stub.PrintWidth);
        }

        [Test]
        public void SerialNumberIsStoredAndSaved()
        {
            Form form = Open("KP-200", "KP-200", "sn");
            Find<TextBox>(form, "SNtxt").Text = "SN-2026-0001";
            Find<Button>(form, "btnSetting").PerformClick();
            Assert.AreEqual(new[] { GlobalLangVar.SLang_All_00210097_14 }, messages);
            Assert.AreEqual("SN-2026-0001", Encoding.ASCII.GetString(stub.Keys[6]));
            // The stub sends no answer to do words, so its thread may set ParamZoneSaved after the
            // click returns; the check polls every 20 ms for up to 1000 ms.
            Assert.That(() => stub.ParamZoneSaved, Is.True.After(1000, 20));
        }

        [TestCase("")]
        [TestCase("123456789012345678901234567890123")]
        public void SerialNumberRefusedOrTooLongIsNotSaved(string number)
        {
            Form form = Open("KP-200", "KP-200", "sn");
            Find<TextBox>(form, "SNtxt").Text = number;
            Find<Button>(form, "btnSetting").PerformClick();
            Assert.AreEqual(new[] { GlobalLangVar.SLang_All_00210099_56 }, messages);
            // After(300) with no polling waits the full 300 ms before checking, so a late save
            // from the stub's thread would still be seen.
            Assert.That(() => stub.ParamZoneSaved || stub.Keys.ContainsKey(6), Is.False.After(300));
        }

        /// <summary>
        /// printerModel is the model the stub plays and programModel the one BasePrinter gives the
        /// dialog; they differ only where a test wants them to disagree.
        /// </summary>
        private Form Open(string printerModel, string programModel, string dialog)
        {
            // Port 0 lets the system pick a free port, read back through stub.Port; the background
            // thread does not keep the test run alive.
            stub = new StubPrinter(printerModel, 0);
            new Thread(stub.Serve) { IsBackground = true }.Start();
            printer = new BasePrinter(programModel, "127.0.0.1", stub.Port);
            printer.OpenPort();
            Form form = Program.CreateForm(dialog, printer);
            form.Show();
            return form;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too; a missing name gives IndexOutOfRangeException and a
            // wrong type InvalidCastException.
            return (T)form.Controls.Find(name, true)[0];
        }

        private static List<Form> OpenForms()
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms)
                forms.Add(form);
            return forms;
        }

        private void CloseMessageBoxes(object sender, System.EventArgs e)
        {
            foreach (Form form in OpenForms())
            {
                // A form whose class carries a non-public instance field named msgbox_text is
                // taken for a message box: its text is recorded and the form closed.
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(form));
                    form.Close();
                }
            }
        }
    }
}
