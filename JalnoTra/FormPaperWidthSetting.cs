/*
 * A Windows Forms dialog reads and writes a printer's print-width parameter through a PrinterGDS
 * built on the BasePrinter passed in. The constructor loads the current value at once, and the Get
 * button repeats that read, opening the port first if needed. Set requires a number from 10 to 72,
 * writes it, and on success resets the printer. A key filter limits the text box to digits with no
 * leading zero.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PRT.Printer;

namespace JalnoTra
{
    public class FormPaperWidthSetting : Form
    {
        private BasePrinter printer;
        private Command_Key commandKey;
        private PrinterGDS P_GDS;
        private string PrinterName;
        public static string Begin_CMD = "\x1B\x1C& V1 setval ";

        private IContainer components;
        private TextBox textBox1;
        private Button BtnSet;
        private Label label1;
        private Button BtnGet;
        private Label label2;

        public FormPaperWidthSetting(BasePrinter print)
        {
            printer = print;
            PrinterName = printer.ModelName;
            P_GDS = new PrinterGDS(printer);
            InitializeComponent();
            label1.Text = GlobalLangVar.SLang_All_00210166_11;
            BtnSet.Text = GlobalLangVar.SLang_All_00210290_11;
            BtnGet.Text = GlobalLangVar.SLang_All_00210292_11;
            GetData();
        }
        public void GetData()
        {
            if (!printer.IsPortOpen)
            {
                printer.OpenPort();
            }
            if (printer != null)
            {
                printer.ReadOldData();          
            }
           //PARA_print_width
            byte[] width = new byte[1];
            // GetVal fills a one-byte buffer, and that byte is shown as a decimal number, so the
            // displayed width can only be 0 to 255.
            P_GDS.GetVal(PrinterGDS.PARA_print_width, ref width, width.Length);
            textBox1.Text = width[0].ToString();
           
        }
        private void BtnGet_Click(object sender, EventArgs e)
        {
            GetData();
        }
        private string failStr = GlobalLangVar.SLang_All_00210099_56;
        private void BtnSet_Click(object sender, EventArgs e)
        {
            int widthValue;
            // TryParse leaves widthValue at 0 for empty or non-numeric text, so such input falls
            // into the below-10 message.
            int.TryParse(textBox1.Text, out widthValue);
            if (widthValue < 10)
            {
                MessageBox.Show("宽度最小可输入10，请重新输入");
                return;
            }
            if (widthValue > 72)
            {
                MessageBox.Show("宽度最大可输入72，请重新输入");
                return;
            }

            if (!printer.IsPortOpen)
            {
                printer.OpenPort();
            }
            // The checked text itself, not the parsed integer, is passed to SetVal.
            bool Result = P_GDS.SetVal(PrinterGDS.PARA_print_width, textBox1.Text);

            if (Result)
            {
                MessageBox.Show(GlobalLangVar.SLang_All_00210097_14);

                // MessageBox.Show blocks, so the reset runs only after the success message is
                // closed.
                P_GDS.DoActive(PrinterGDS.DO_reset_printer);
            }
            else
            {
                MessageBox.Show(GlobalLangVar.SLang_All_00210099_56);
            }
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is always let through so digits can be deleted.
            if (e.KeyChar != (char)Keys.Back)
            {
                int Len = textBox1.Text.Length;
                // A '0' typed into an empty box is dropped, so typing 0 then 5 yields "5".
                if ((Len < 1) && (e.KeyChar == '0'))
                {
                    e.Handled = true;
                }
                else
                {
                    if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Control text, size and position come from the form's resources, and the constructor then
        /// replaces three texts with GlobalLangVar strings.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormPaperWidthSetting));
            this.textBox1 = new TextBox();
            this.BtnSet = new Button();
            this.label1 = new Label();
            this.BtnGet = new Button();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.KeyPress += new KeyPressEventHandler(this.textBox1_KeyPress);
            // 
            // BtnSet
            // 
            resources.ApplyResources(this.BtnSet, "BtnSet");
            this.BtnSet.Name = "BtnSet";
            this.BtnSet.UseVisualStyleBackColor = true;
            this.BtnSet.Click += new EventHandler(this.BtnSet_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // BtnGet
            // 
            resources.ApplyResources(this.BtnGet, "BtnGet");
            this.BtnGet.Name = "BtnGet";
            this.BtnGet.UseVisualStyleBackColor = true;
            this.BtnGet.Click += new EventHandler(this.BtnGet_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // FormPaperWidthSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.BtnGet);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BtnSet);
            this.Controls.Add(this.textBox1);
            this.Name = "FormPaperWidthSetting";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
