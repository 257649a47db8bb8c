/*
 * Offers the serial ports that ComPortInfo last found and selects the first one. The caller then
 * reads back the chosen port and the robot id.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CS.Device;

namespace ZALVETIA.Rescue
{
    /// <summary>Chooses the serial port and the id of a real robot to connect.</summary>
    public class AddRealRobotForm : Form
    {
        private Label label1;
        private Label label2;
        private ComboBox cb_Port;
        private TextBox tb_ID;
        private Button bt_OK;
        private Button bt_Cancel;

        public AddRealRobotForm(string nickname, string id)
        {
            InitializeComponent();
            Text = "Connect " + nickname;
            foreach (string p in ComPortInfo.GetUSBComPort())
                cb_Port.Items.Add(p);
            // With no ports found, nothing is selected and PortPara gets an empty name.
            if (cb_Port.Items.Count > 0) cb_Port.SelectedIndex = 0;
            tb_ID.Text = id;
        }

        public ComPara PortPara
        {
            // The box's text is used, so a typed port name counts too; the baud rate stays at
            // ComPara's default.
            get { return new ComPara { PortName = cb_Port.Text }; }
        }

        public string RobotID
        {
            get { return tb_ID.Text; }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.cb_Port = new ComboBox();
            this.tb_ID = new TextBox();
            this.bt_OK = new Button();
            this.bt_Cancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Port:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Text = "Robot ID:";
            // 
            // cb_Port
            // 
            this.cb_Port.Location = new Point(80, 12);
            this.cb_Port.Name = "cb_Port";
            this.cb_Port.Size = new Size(170, 21);
            // 
            // tb_ID
            // 
            this.tb_ID.Location = new Point(80, 42);
            this.tb_ID.Name = "tb_ID";
            this.tb_ID.Size = new Size(170, 20);
            // 
            // bt_OK
            // 
            this.bt_OK.DialogResult = DialogResult.OK;
            this.bt_OK.Location = new Point(94, 75);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new Size(75, 25);
            this.bt_OK.Text = "Connect";
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = DialogResult.Cancel;
            this.bt_Cancel.Location = new Point(175, 75);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new Size(75, 25);
            this.bt_Cancel.Text = "Cancel";
            // 
            // AddRealRobotForm
            // 
            this.AcceptButton = this.bt_OK;
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new Size(264, 112);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cb_Port);
            this.Controls.Add(this.tb_ID);
            this.Controls.Add(this.bt_OK);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "AddRealRobotForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
