/*
 * Windows form that reads and sets a printer's USB interface mode, with one radio button per
 * choice. SetPrinter must run before the form is shown, because the Load handler uses the printer.
 * Models listed in GlobalConst.KeyCMD go through Command_Key get and set calls. All other models
 * exchange raw command bytes and check the replies. Both handlers open the port only if it is
 * closed, and close only a port they opened.
 */
using System;
using System.Windows.Forms;
using PRT.Printer;

namespace JalnoTra
{
    /// <summary>
    /// USB设置窗体类
    /// </summary>
    public class FormUSBSetting : Form
    {
        /// <summary>
        /// Null until SetPrinter, and both the Load and Setting handlers dereference it.
        /// </summary>
        private BasePrinter printer;
        /// <summary>
        /// Picks the key-value path or the raw-command path. Only SetPrinter assigns it.
        /// </summary>
        private Boolean IsNewPrinter = false;
        private Command_Key commandKey;

        private System.ComponentModel.IContainer components = null;
        private RadioButton rdoVS;
        private RadioButton rdoUSB;
        private GroupBox groupBox1;
        private Button btnClose;
        private Button btnSetting;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormUSBSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The printer and commandKey are replaced together, so both always refer to the same
        /// printer.
        /// </summary>
        public void SetPrinter(BasePrinter print)
        {
            printer = print;
            commandKey = new Command_Key(print);

            // The model name is matched with surrounding commas, so a model whose name is only
            // part of another entry does not match.
            IsNewPrinter = GlobalConst.KeyCMD.Contains("," + printer.ModelName + ",");
        }

        #region Form events

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            // The port state is remembered, so finally closes only a port that this method opened.
            bool isopen = printer.IsPortOpen;
            try{
                if (!isopen)
                    printer.OpenPort();
                if (IsNewPrinter)
                {
                    byte value = (byte)(rdoVS.Checked ? 1 : 0);
                    // For these models the interface option is a key value: 1 for rdoVS and 0
                    // otherwise. The load handler uses the same encoding.
                    commandKey.SetVal(1, Command_Key.PARA_usb_interface_select, value);
                }
                else
                {
                	// The buffer is sized to match the reply check below: one byte normally, and
                	// three for models listed in IsUSBSetRead372000.
                	byte[] response = new byte[1];
					//检查是否是会读代码页的机型,SP347_I、RP327X、RP326 等机型的USB切换指令不能读代码页哦，所以。。。
					if (GlobalConst.IsUSBSetRead372000.Contains("," + printer.ModelName + ","))
						response=new byte[3];
					
					// The reply to this command is checked before any mode change is sent. A
					// mismatch returns early, and the finally block still closes the port.
					byte[] nvCodePageCommand = 
					{ 0x1d, 0x28, 0x45, 0x03, 0x00, 0x01, 0x49, 0x4E, 0x49 };
	                // Only 8 of the 9 bytes are sent.
	                printer.WriteData(nvCodePageCommand, 8);
	                System.Threading.Thread.Sleep(10);
	                
	                if (GlobalConst.IsUSBSetRead372000.Contains("," + printer.ModelName + ","))
	                {
	                	// For the listed models the check needs exactly 3 bytes, with 0x37 first.
	                	int count = printer.ReadData(ref response);
	                	if (count != 3 || response[0] != 0x37)
	                	{
	                		MessageBox.Show(MyResources.CodePageFailure);
	                		return;
	                	}
	                }
					else
					{
						// For other models at least one byte is needed, with 0x31 first.
						int count = printer.ReadData(ref response);
						if (count == 0 || response[0] != 0x31)
						{
							MessageBox.Show(MyResources.CodePageFailure);
							return;
						}
					}
					
					
	                byte[] usb_subselect_command = 
	                {0x1d,0x28,0x45,0x03,0x00,0x0F,0x02,0x30,0x00};
	                // Byte 7 selects the mode: 0x30 for rdoVS and 0x31 for the other choice. The
	                // load handler decodes the same values.
	                if (rdoVS.Checked)
	                {
	                    usb_subselect_command[7] = 0x30;
	                }
	                else {
	                    usb_subselect_command[7] = 0x31;
	                }
	                printer.WriteData(usb_subselect_command, usb_subselect_command.Length);
	
	                // Sent after the mode command, and then a three-byte reply is read.
	                byte[] nvbackupcommand = {0x1d,0x28,0x45,0x04,0x00,0x02,0x4f,0x55,0x54};
	                printer.WriteData(nvbackupcommand, nvbackupcommand.Length);
	
	                byte[] response1 = new byte[3];
	                // This reply is read but not checked. Success is shown whether or not it
	                // arrives.
	                printer.ReadData(ref response1, 0, response1.Length, 0, false);
                }
                // Reached on both paths only when no write threw and no early return happened.
                MessageBox.Show(MyResources.SavingSettingOK);
            }
            catch (Exception) {
                // Any exception during the write, including a failure to open the port, ends in
                // the code-page failure message.
                MessageBox.Show(MyResources.CodePageFailure);
            }
            finally
            {
                if (!isopen && printer.IsPortOpen)
                    printer.ClosePort();
            }
        }


        /// <summary>
        /// Preselects the radio button that matches the printer's current mode. On any failure the
        /// form closes, and the port is restored in finally.
        /// </summary>
        private void FormUSBSetting_Load(object sender, EventArgs e)
        {
            bool isopen = printer.IsPortOpen;
            try
            {
                if (!printer.IsPortOpen)
                    printer.OpenPort();
                if (IsNewPrinter)
                {
                    // The value starts at 0, so any result other than 1 selects rdoUSB.
                    byte value = 0;
                    commandKey.GetVal(1, Command_Key.PARA_usb_interface_select, ref value);
                    if (value == 1)
                    {
                        rdoVS.Checked = true;
                    }
                    else {
                        rdoUSB.Checked = true;
                    }
                }
                else {
                    byte[] response = new byte[6];
	                byte[] testsetting = new byte[10] { 0x1d, 0x28, 0x45, 0x02, 0x00, 0x10, 0x02, 0x00, 0x00, 0x00 };
	                // Only the first 7 bytes of the 10-byte buffer are sent.
	                printer.WriteData(testsetting, 7);
	                // Short wait before reading the six-byte reply buffer.
	                System.Threading.Thread.Sleep(50);
	                int count = printer.ReadData(ref response, 0, response.Length, 3);
	
	                if (count > 0)
	                {
	                    // Byte 4 of the reply holds the mode. A value other than 0x30 or 0x31
	                    // leaves both radio buttons unchecked.
	                    rdoVS.Checked = (response[4] == 0x30);
	                    rdoUSB.Checked = (response[4] == 0x31);
	                }
	                else
	                {
	                    // With no reply the form closes and then shows the error.
	                    this.Close();
	                    MessageBox.Show(MyResources.USBSettingError);
	                }
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the shared handler first, and the form then closes. The
                // finally block still runs after Close.
                PRT.Printer.CurrentError.ExceptionHandler.ProcessException(this, ex);
                this.Close();
            }
            finally
            {
                if (!isopen && printer.IsPortOpen)
                    printer.ClosePort();
            }
        }
        #endregion

        #region 窗体设计器生成的代码
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both radio buttons sit in one group box, so checking one clears the other. They have no
        /// handlers, and only btnSetting_Click reads rdoVS. Texts and layout come from the resource
        /// file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUSBSetting));
            this.rdoVS = new RadioButton();
            this.rdoUSB = new RadioButton();
            this.groupBox1 = new GroupBox();
            this.btnClose = new Button();
            this.btnSetting = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdoVS
            // 
            resources.ApplyResources(this.rdoVS, "rdoVS");
            this.rdoVS.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
            this.rdoVS.Name = "rdoVS";
            this.rdoVS.UseVisualStyleBackColor = true;
            // 
            // rdoUSB
            // 
            resources.ApplyResources(this.rdoUSB, "rdoUSB");
            this.rdoUSB.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
            this.rdoUSB.Name = "rdoUSB";
            this.rdoUSB.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.rdoVS);
            this.groupBox1.Controls.Add(this.rdoUSB);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // btnSetting
            // 
            resources.ApplyResources(this.btnSetting, "btnSetting");
            this.btnSetting.ImageKey = PRT.Printer.PrinterConfigure.ResourceMine.String1;
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Click += new EventHandler(this.btnSetting_Click);
            // 
            // FormUSBSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSetting);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUSBSetting";
            this.ShowIcon = false;
            this.Load += new EventHandler(this.FormUSBSetting_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }

}
