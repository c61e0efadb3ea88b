/*
 * A WinForms dialog sends a serial-number string typed by the user to the printer given to its
 * constructor. Pressing the setting button builds a packet from a fixed header plus the ASCII
 * text, writes it, waits, then reads a reply. An accepted reply triggers a save of the parameter
 * zone through PrinterGDS.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PRT.Printer;
namespace JalnoTra {
	/// <summary>
	/// SN设置窗体类
	/// </summary>
	public class FormSnSetting : Form {
		private BasePrinter printer;
		private Command_Key commandKey;

		private System.ComponentModel.IContainer components = null;
		private Button btnSetting;
		private Button btnClose;
		private Label label1;
		private TextBox SNtxt;

		string successStr = GlobalLangVar.SLang_All_00210097_14;
		string failStr = GlobalLangVar.SLang_All_00210099_56;
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="print"></param>

		public FormSnSetting(BasePrinter print) {
			printer = print;
			commandKey = new Command_Key(print);

			InitializeComponent();

			// Must follow InitializeComponent, because it sets text on controls that are created
			// there.
			InitLanguage();
		}

		public void InitLanguage()
		{
			Text = GlobalLangVar.Sn_Pos_00010001_11;
			btnSetting.Text = GlobalLangVar.SLang_Pos_00010024_11;
			btnClose.Text = GlobalLangVar.SLang_Pos_00010021_11;
			label1.Text = GlobalLangVar.Sn_Pos_00010001_12;
		}

		#region Form events

		private void btnSetting_Click(object sender, EventArgs e) {
			byte[] header = new byte[]{
				0x1b, 0x1c, 0x26, 0x20, 0x56, 0x31, 0x20, 0x73, 0x65, 0x74, 0x6b, 0x65, 0x79, 0x0d, 0x0a,
				0x01,0x06,0x00,   0x0A //封包控制指令
			};

			byte[] snBytes = System.Text.Encoding.GetEncoding("ASCII").GetBytes(SNtxt.Text);
			// Text longer than 32 bytes is rejected before anything is written to the printer.
			if(snBytes.Length > 32) {
				MessageBox.Show(failStr);
				return;
			}
			byte[] packet = new byte[header.Length + snBytes.Length];
			// The header has 19 bytes, so index 18 is its last byte and holds the SN length. For
			// example, "ABC" sets it to 3 and gives a 22-byte packet.
			header[18] = (byte)snBytes.Length;
			header.CopyTo(packet, 0);
			snBytes.CopyTo(packet, header.Length);
			printer.WriteData(packet, packet.Length);

			System.Threading.Thread.Sleep(100);

			int readlen = 0;
			int readbuflen = 256;

			byte[] readBuf = null;
			// Reads come in chunks of at most 1024 bytes. With 256 this runs once, and only the
			// last chunk stays in readBuf.
			while(readbuflen > 0) {
				if(readbuflen > 1024) readlen = 1024;
				else
					readlen = readbuflen;
				readbuflen -= readlen;
				readBuf = new byte[readlen];
				printer.ReadDataS(ref readBuf, 0, readlen);//获取多个byte,可用默认的128

			}
			// The reply counts as success only when byte 0 is 0x06 and byte 2 is 0x00.
			if((readBuf[0] == 0x06) && (readBuf[2] == 0x00)) {
				MessageBox.Show(successStr);
				PrinterGDS printerGDS = new PrinterGDS(printer);
				printerGDS.DoActive(PrinterGDS.DO_save_param_zone);
			} else {
				MessageBox.Show(failStr);
			}
		}


		private void btnClose_Click(object sender, EventArgs e) {
			Close();
		}

		private void FormSnSetting_Load(object sender, EventArgs e) {
		}
		#endregion

		#region 窗体设计器生成的代码
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.btnSetting = new Button();
			this.btnClose = new Button();
			this.label1 = new Label();
			this.SNtxt = new TextBox();
			this.SuspendLayout();
			// 
			// btnSetting
			// 
			this.btnSetting.ImeMode = ImeMode.NoControl;
			this.btnSetting.Location = new Point(59, 67);
			this.btnSetting.Name = "btnSetting";
			this.btnSetting.Size = new Size(89, 33);
			this.btnSetting.TabIndex = 17;
			this.btnSetting.Text = "Setting";
			this.btnSetting.UseVisualStyleBackColor = true;
			this.btnSetting.Click += new EventHandler(this.btnSetting_Click);
			// 
			// btnClose
			// 
			this.btnClose.ImeMode = ImeMode.NoControl;
			this.btnClose.Location = new Point(204, 67);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(89, 33);
			this.btnClose.TabIndex = 16;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ImeMode = ImeMode.NoControl;
			this.label1.Location = new Point(12, 32);
			this.label1.Name = "label1";
			this.label1.Size = new Size(107, 12);
			this.label1.TabIndex = 15;
			this.label1.Text = "Partner SN setting:";
			// 
			// SNtxt
			// 
			this.SNtxt.Location = new Point(125, 29);
			this.SNtxt.Name = "SNtxt";
			this.SNtxt.Size = new Size(224, 21);
			this.SNtxt.TabIndex = 18;
			// 
			// FormSnSetting
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(372, 138);
			this.Controls.Add(this.SNtxt);
			this.Controls.Add(this.btnSetting);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.label1);
			this.Name = "FormSnSetting";
			this.Text = "Setting SN";
			this.Load += new EventHandler(this.FormSnSetting_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}

}
