/*
 * Windows form that reads a printer's hardware options into five two-choice combo boxes and writes
 * them back. Reading sends a query through the printer object and decodes bits from the first two
 * reply bytes. Writing copies the combo selections into five bool fields, packs those fields into
 * the shared 8-byte command, and sends it. The printer must be set, through the second constructor
 * or SetPrinter, before either button is used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PRT.Printer;
namespace JalnoTra {
	/// <summary>
	/// 打印机硬件信息配置
	/// </summary>
	public class FormSettingHardware : Form {
		/// <summary>
		/// Null after the parameterless constructor until SetPrinter runs, and Do uses it for both
		/// read and write.
		/// </summary>
		private BasePrinter printer;
		/// <summary>
		/// The buffer is static, so every instance of this form shares it.
		/// </summary>
		static byte[] byteCommand = new byte[8];//所有的提交打印机硬件属性的Byte[] 命令
		/// <summary>
		/// Index 0 is the most significant bit, so bit position 3 selects mask 0x10 and position 7
		/// selects 0x01. GetBit and SetBit both count from the left this way.
		/// </summary>
		static byte[] bitshelper = new byte[] { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };
		/// <summary>
		/// Holds the most recent reply, and GetHardwareInfo decodes it right away.
		/// </summary>
		byte[] resByte;//获取打印机硬件属性，打印机返回的byte[]
		/// <summary>
		/// These five flags are the only input to CreatePrinterSettingsCommand. ReadCmbSelectInfo
		/// overwrites all of them before each write from Do, so the initial true values reach a
		/// command only if CreatePrinterSettingsCommand is called on its own.
		/// </summary>
		bool hasblackmarksensor = true;
		bool openlidsensor = true;
		bool iscute = true;
		bool isfiscal = true;
		bool iseightcmwidth = true;

		private System.ComponentModel.IContainer components = null;
		private Button btnRead;
		private Button btnWrite;
		private ComboBox cmbBlackMarkSensor;
		private ComboBox cmbOpenLidSensor;
		private ComboBox cmbHasCute;
		private ComboBox cmbIsFiscal;
		private ComboBox cmbPrintWidth;
		private Button btnClose;
		private Label label1;
		private Label labBlackMarkSensor;
		private Label labOpenLidSensor;
		private Label labHasCute;
		private Label labIsFiscal;
		private Label labPrintWidth;
		private GroupBox groupBoxHardware;

		public void InitLanguage(string modelName)
		{
			Text = GlobalDalnerixVar.TrimPreLangStrFromTitle1(Text);
		}
		public void Init1(string modelName) { }

		/// <summary>
		/// Stores the printer before the language setup so that later button clicks can reach it.
		/// </summary>
		public void SetPrinter(BasePrinter pr)
		{
			printer = pr;
			InitLanguage(pr.ModelName);
			Init1(pr.ModelName);
		}
		/// <summary>
		/// 构造函数
		/// </summary>
		public FormSettingHardware() {
			InitializeComponent();
		}
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="prt"></param>
		public FormSettingHardware(BasePrinter prt) : this() {
			// Any failure, including a reply shorter than two bytes, disables Write and shows the
			// message. The user then cannot send combo selections that never came from the
			// printer.
			try {
				SetPrinter(prt);
				resByte = printer.GetPrinterHardwareInfo(Command.GetHardwareCommandInfo);//发送获取硬件属性命令给打印机
				GetHardwareInfo(resByte);//解析打印机返回的硬件属性数据并目标化到UI界面中去展示
			} catch(Exception ex) {
				btnWrite.Enabled = false;
				GlobalCmnVar.ShowDefMsg("(ERRNO:20210201_092001),Msg:" + ex.Message);
			}
		}
		#region 点击Read、Write和Close按钮后所触发的时间处理程序

		/// <summary>
		/// One Click handler serves all three buttons and picks the action by comparing sender. The
		/// read and write paths have no try block, so their exceptions leave this method.
		/// </summary>
		public void Do(object sender, EventArgs e)
		{
			if(sender == btnRead) {
				resByte = printer.GetPrinterHardwareInfo(Command.GetHardwareCommandInfo);//发送获取硬件属性命令给打印机
				GetHardwareInfo(resByte);//解析打印机返回的硬件属性数据并目标化到UI界面中去展示
			}
			// The combo boxes are copied into the fields first, because
			// CreatePrinterSettingsCommand builds the command from the fields and not from the UI.
			if(sender == btnWrite) {
				ReadCmbSelectInfo();//从UI界面上的下拉框中读取打印机硬件属性
				CreatePrinterSettingsCommand();//根据从UI界面上的下拉框中读取打印机硬件属性参置发送给打印机的byte[]
				printer.SetPrinterHardwareInfo(byteCommand, Command.SetHardwareCommandInfo);//发送设置打印机属性命令以及从UI界面上的下拉框中读取的打印机硬件属性值给打印机
				MessageBox.Show(MyResources.SavingSettingOK);
			}
			if(sender == btnClose) {
				this.Close();
			}
		}
		#endregion
		#region 打印机byte[] 命令与UI界面上的所有控件关联处理方法
		/// <summary>
		/// The reply must hold at least two bytes. Byte 0 carries the two sensor flags and byte 1
		/// carries the cutter, fiscal and width flags.
		/// </summary>
		public void GetHardwareInfo(byte[] resbyte)//解析打印机返回的硬件属性数据并目标化到UI界面中去展示
		{
			// These locals shadow the fields, so reading only refreshes the combo boxes. The
			// fields change only when ReadCmbSelectInfo runs before a write.
			bool hasblackmarksensor = GetBit(resbyte[0], 3);//黑标传感器的状态
			bool openlidsensor = GetBit(resbyte[0], 2);//开盖传感器的状态
			bool iscute = GetBit(resbyte[1], 7);//是否有切刀
			bool isfiscal = GetBit(resbyte[1], 6);//是否支持发票打印
			bool iseightcmwidth = GetBit(resbyte[1], 5);//打印机的打印宽度是否为8cm；如果不是8cm，则为6cm

			LoadCmbItem(hasblackmarksensor, openlidsensor, iscute, isfiscal, iseightcmwidth);
		}
		/// <summary>
		/// Example: data 0x00 with pos 3 set to true becomes 0x00 | 0x10 = 0x10.
		/// </summary>
		public void SetBit(ref byte data, int pos, bool istrue) {
			if(istrue) {
				data = (byte)(data | bitshelper[pos]);
				return;
			}
			// 0xFF minus the mask clears only that bit. For example, 0xFF - 0x10 = 0xEF.
			data = (byte)(data & (0xFF - bitshelper[pos]));
		}
		/// <summary>
		/// Example: data 0x18 gives true at pos 3 (mask 0x10) and at pos 2 (mask 0x08), but false
		/// at pos 5 (mask 0x04).
		/// </summary>
		public bool GetBit(byte data, int pos) {
			return (data & bitshelper[pos]) > 0;
		}
		/// <summary>
		/// Bytes 0-3 are cleared and bytes 4-7 start as 0xFF. Only the five flag bits are then
		/// changed, so every other bit in bytes 4 and 5 stays set. For example, with every option
		/// off, byte 4 becomes 0xFF &amp; ~0x10 &amp; ~0x20 = 0xCF.
		/// </summary>
		public void CreatePrinterSettingsCommand() {
			byteCommand[0] = 0x00;
			byteCommand[1] = 0x00;
			byteCommand[2] = 0x00;
			byteCommand[3] = 0x00;
			byteCommand[4] = 0xFF;
			byteCommand[5] = 0xFF;
			byteCommand[6] = 0xFF;
			byteCommand[7] = 0xFF;
			// The flags use the same bit positions in bytes 4 and 5 that GetHardwareInfo reads
			// from reply bytes 0 and 1. With every option on, bytes 4 and 5 both stay 0xFF.
			if(hasblackmarksensor)
				SetBit(ref byteCommand[4], 3, true);
			else
				SetBit(ref byteCommand[4], 3, false);
			if(openlidsensor)
				SetBit(ref byteCommand[4], 2, true);
			else
				SetBit(ref byteCommand[4], 2, false);
			if(iscute)
				SetBit(ref byteCommand[5], 7, true);
			else
				SetBit(ref byteCommand[5], 7, false);
			if(isfiscal)
				SetBit(ref byteCommand[5], 6, true);
			else
				SetBit(ref byteCommand[5], 6, false);
			if(iseightcmwidth)
				SetBit(ref byteCommand[5], 5, true);
			else
				SetBit(ref byteCommand[5], 5, false);

		}
		/// <summary>
		/// Index 0 means the option is present or enabled, and index 1 means it is absent.
		/// ReadCmbSelectInfo reads them back with the same mapping.
		/// </summary>
		private void LoadCmbItem(bool hasblackmarksensorinfo, bool openlidsensorinfo, bool iscuteinfo, bool isfiscalinfo, bool iseightcmwidthinfo) {
			if(hasblackmarksensorinfo)
				cmbBlackMarkSensor.SelectedIndex = 0;
			else
				cmbBlackMarkSensor.SelectedIndex = 1;
			if(openlidsensorinfo)
				cmbOpenLidSensor.SelectedIndex = 0;
			else
				cmbOpenLidSensor.SelectedIndex = 1;
			if(iscuteinfo)
				cmbHasCute.SelectedIndex = 0;
			else
				cmbHasCute.SelectedIndex = 1;
			if(isfiscalinfo)
				cmbIsFiscal.SelectedIndex = 0;
			else
				cmbIsFiscal.SelectedIndex = 1;
			if(iseightcmwidthinfo)
				cmbPrintWidth.SelectedIndex = 0;
			else
				cmbPrintWidth.SelectedIndex = 1;
		}
		/// <summary>
		/// Only index 0 maps to true. Index 1, or -1 when nothing is selected, maps to false.
		/// </summary>
		private void ReadCmbSelectInfo() {
			if(cmbBlackMarkSensor.SelectedIndex == 0)
				hasblackmarksensor = true;
			else
				hasblackmarksensor = false;
			if(cmbOpenLidSensor.SelectedIndex == 0)
				openlidsensor = true;
			else
				openlidsensor = false;
			if(cmbHasCute.SelectedIndex == 0)
				iscute = true;
			else
				iscute = false;
			if(cmbIsFiscal.SelectedIndex == 0)
				isfiscal = true;
			else
				isfiscal = false;
			if(cmbPrintWidth.SelectedIndex == 0)
				iseightcmwidth = true;
			else
				iseightcmwidth = false;
		}
		#endregion

		#region 窗体设计器生成的代码
		/// <summary>
		/// Releases the designer container when disposing, then lets the base Form clean up.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts and layout come from the form's resource file. The combo boxes are DropDownList
		/// with two items each, so a chosen index is always 0 or 1. All three buttons are wired to
		/// Do.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettingHardware));
			this.btnRead = new Button();
			this.btnWrite = new Button();
			this.cmbBlackMarkSensor = new ComboBox();
			this.cmbOpenLidSensor = new ComboBox();
			this.cmbHasCute = new ComboBox();
			this.cmbIsFiscal = new ComboBox();
			this.cmbPrintWidth = new ComboBox();
			this.btnClose = new Button();
			this.label1 = new Label();
			this.labBlackMarkSensor = new Label();
			this.labOpenLidSensor = new Label();
			this.labHasCute = new Label();
			this.labIsFiscal = new Label();
			this.labPrintWidth = new Label();
			this.groupBoxHardware = new GroupBox();
			this.groupBoxHardware.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRead
			// 
			resources.ApplyResources(this.btnRead, "btnRead");
			this.btnRead.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.btnRead.Name = "btnRead";
			this.btnRead.UseVisualStyleBackColor = true;
			this.btnRead.Click += new EventHandler(this.Do);
			// 
			// btnWrite
			// 
			resources.ApplyResources(this.btnWrite, "btnWrite");
			this.btnWrite.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.btnWrite.Name = "btnWrite";
			this.btnWrite.UseVisualStyleBackColor = true;
			this.btnWrite.Click += new EventHandler(this.Do);
			// 
			// cmbBlackMarkSensor
			// 
			resources.ApplyResources(this.cmbBlackMarkSensor, "cmbBlackMarkSensor");
			this.cmbBlackMarkSensor.BackColor = SystemColors.Window;
			this.cmbBlackMarkSensor.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbBlackMarkSensor.ForeColor = SystemColors.WindowText;
			this.cmbBlackMarkSensor.FormattingEnabled = true;
			this.cmbBlackMarkSensor.Items.AddRange(new object[] {
				resources.GetString("cmbBlackMarkSensor.Items"),
				resources.GetString("cmbBlackMarkSensor.Items1")});
			this.cmbBlackMarkSensor.Name = "cmbBlackMarkSensor";
			// 
			// cmbOpenLidSensor
			// 
			resources.ApplyResources(this.cmbOpenLidSensor, "cmbOpenLidSensor");
			this.cmbOpenLidSensor.BackColor = SystemColors.Window;
			this.cmbOpenLidSensor.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbOpenLidSensor.ForeColor = SystemColors.WindowText;
			this.cmbOpenLidSensor.FormattingEnabled = true;
			this.cmbOpenLidSensor.Items.AddRange(new object[] {
				resources.GetString("cmbOpenLidSensor.Items"),
				resources.GetString("cmbOpenLidSensor.Items1")});
			this.cmbOpenLidSensor.Name = "cmbOpenLidSensor";
			// 
			// cmbHasCute
			// 
			resources.ApplyResources(this.cmbHasCute, "cmbHasCute");
			this.cmbHasCute.BackColor = SystemColors.Window;
			this.cmbHasCute.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbHasCute.ForeColor = SystemColors.WindowText;
			this.cmbHasCute.FormattingEnabled = true;
			this.cmbHasCute.Items.AddRange(new object[] {
				resources.GetString("cmbHasCute.Items"),
				resources.GetString("cmbHasCute.Items1")});
			this.cmbHasCute.Name = "cmbHasCute";
			// 
			// cmbIsFiscal
			// 
			resources.ApplyResources(this.cmbIsFiscal, "cmbIsFiscal");
			this.cmbIsFiscal.BackColor = SystemColors.Window;
			this.cmbIsFiscal.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbIsFiscal.ForeColor = SystemColors.WindowText;
			this.cmbIsFiscal.FormattingEnabled = true;
			this.cmbIsFiscal.Items.AddRange(new object[] {
				resources.GetString("cmbIsFiscal.Items"),
				resources.GetString("cmbIsFiscal.Items1")});
			this.cmbIsFiscal.Name = "cmbIsFiscal";
			// 
			// cmbPrintWidth
			// 
			resources.ApplyResources(this.cmbPrintWidth, "cmbPrintWidth");
			this.cmbPrintWidth.BackColor = SystemColors.Window;
			this.cmbPrintWidth.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbPrintWidth.ForeColor = SystemColors.WindowText;
			this.cmbPrintWidth.FormattingEnabled = true;
			this.cmbPrintWidth.Items.AddRange(new object[] {
				resources.GetString("cmbPrintWidth.Items"),
				resources.GetString("cmbPrintWidth.Items1")});
			this.cmbPrintWidth.Name = "cmbPrintWidth";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.Do);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.label1.Name = "label1";
			// 
			// labBlackMarkSensor
			// 
			resources.ApplyResources(this.labBlackMarkSensor, "labBlackMarkSensor");
			this.labBlackMarkSensor.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.labBlackMarkSensor.Name = "labBlackMarkSensor";
			// 
			// labOpenLidSensor
			// 
			resources.ApplyResources(this.labOpenLidSensor, "labOpenLidSensor");
			this.labOpenLidSensor.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.labOpenLidSensor.Name = "labOpenLidSensor";
			// 
			// labHasCute
			// 
			resources.ApplyResources(this.labHasCute, "labHasCute");
			this.labHasCute.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.labHasCute.Name = "labHasCute";
			// 
			// labIsFiscal
			// 
			resources.ApplyResources(this.labIsFiscal, "labIsFiscal");
			this.labIsFiscal.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.labIsFiscal.Name = "labIsFiscal";
			// 
			// labPrintWidth
			// 
			resources.ApplyResources(this.labPrintWidth, "labPrintWidth");
			this.labPrintWidth.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
			this.labPrintWidth.Name = "labPrintWidth";
			// 
			// groupBoxHardware
			// 
			resources.ApplyResources(this.groupBoxHardware, "groupBoxHardware");
			this.groupBoxHardware.Controls.Add(this.cmbHasCute);
			this.groupBoxHardware.Controls.Add(this.labPrintWidth);
			this.groupBoxHardware.Controls.Add(this.labIsFiscal);
			this.groupBoxHardware.Controls.Add(this.cmbBlackMarkSensor);
			this.groupBoxHardware.Controls.Add(this.labHasCute);
			this.groupBoxHardware.Controls.Add(this.cmbOpenLidSensor);
			this.groupBoxHardware.Controls.Add(this.labOpenLidSensor);
			this.groupBoxHardware.Controls.Add(this.cmbIsFiscal);
			this.groupBoxHardware.Controls.Add(this.labBlackMarkSensor);
			this.groupBoxHardware.Controls.Add(this.cmbPrintWidth);
			this.groupBoxHardware.Controls.Add(this.label1);
			this.groupBoxHardware.Name = "groupBoxHardware";
			this.groupBoxHardware.TabStop = false;
			// 
			// FormSettingHardware
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxHardware);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnWrite);
			this.Controls.Add(this.btnRead);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSettingHardware";
			this.ShowIcon = false;
			this.groupBoxHardware.ResumeLayout(false);
			this.groupBoxHardware.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
