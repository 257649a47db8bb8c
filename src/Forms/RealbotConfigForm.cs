/*
 * Shows whether each of the two real robots in entities is connected and lets the user connect
 * either one, with Start and Cancel closing the form as OK or Cancel. A Connect button passes its
 * robot to Connect, which opens an AddRealRobotForm prefilled with the robot's nickname and ID,
 * tries the chosen port and ID, reports a failure, then refreshes both labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVETIA.Rescue.Lib;

namespace ZALVETIA.Rescue
{
    /// <summary>Shows and makes the connections of both real robots before a CoSpace game.</summary>
    public class RealbotConfigForm : Form
    {
        private Label lb_Blue;
        private Label lb_Red;
        private Button bt_Blue;
        private Button bt_Red;
        private Button bt_OK;
        private Button bt_Cancel;
        private readonly AllEntities entities;

        public RealbotConfigForm(AllEntities entities)
        {
            this.entities = entities;
            // Must run before UpdateState, which writes to the labels created here.
            InitializeComponent();
            UpdateState();
        }

        void UpdateState()
        {
            lb_Blue.Text = "Real Blue: " + State(entities.Real_Blue);
            lb_Red.Text = "Real Red: " + State(entities.Real_Red);
        }

        static string State(WheelBot_Real robot)
        {
            if (robot == null || !robot.bConnected) return "not connected";
            return "connected (" + robot.GetID() + ")";
        }

        void Connect(WheelBot_Real robot)
        {
            // A robot that is absent opens no dialog and leaves the labels as they were.
            if (robot == null) return;
            using (AddRealRobotForm dlg = new AddRealRobotForm(robot.nickname, robot.MyID))
                if (dlg.ShowDialog() == DialogResult.OK && !robot.Connect(dlg.PortPara, dlg.RobotID))
                    MessageBox.Show("Failed to connect " + robot.nickname + ".");
            // Runs even when the dialog was cancelled, so the labels always match the robots
            // afterwards.
            UpdateState();
        }

        private void bt_Blue_Click(object sender, EventArgs e) { Connect(entities.Real_Blue); }
        private void bt_Red_Click(object sender, EventArgs e) { Connect(entities.Real_Red); }

        private void InitializeComponent()
        {
            this.lb_Blue = new Label();
            this.lb_Red = new Label();
            this.bt_Blue = new Button();
            this.bt_Red = new Button();
            this.bt_OK = new Button();
            this.bt_Cancel = new Button();
            this.SuspendLayout();
            // 
            // lb_Blue
            // 
            this.lb_Blue.ForeColor = Color.DodgerBlue;
            this.lb_Blue.Location = new Point(12, 15);
            this.lb_Blue.Name = "lb_Blue";
            this.lb_Blue.Size = new Size(220, 20);
            // 
            // lb_Red
            // 
            this.lb_Red.ForeColor = Color.Red;
            this.lb_Red.Location = new Point(12, 45);
            this.lb_Red.Name = "lb_Red";
            this.lb_Red.Size = new Size(220, 20);
            // 
            // bt_Blue
            // 
            this.bt_Blue.Location = new Point(240, 12);
            this.bt_Blue.Name = "bt_Blue";
            this.bt_Blue.Size = new Size(75, 25);
            this.bt_Blue.Text = "Connect";
            this.bt_Blue.Click += new EventHandler(this.bt_Blue_Click);
            // 
            // bt_Red
            // 
            this.bt_Red.Location = new Point(240, 42);
            this.bt_Red.Name = "bt_Red";
            this.bt_Red.Size = new Size(75, 25);
            this.bt_Red.Text = "Connect";
            this.bt_Red.Click += new EventHandler(this.bt_Red_Click);
            // 
            // bt_OK
            // 
            this.bt_OK.DialogResult = DialogResult.OK;
            this.bt_OK.Location = new Point(159, 80);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new Size(75, 25);
            this.bt_OK.Text = "Start";
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = DialogResult.Cancel;
            this.bt_Cancel.Location = new Point(240, 80);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new Size(75, 25);
            this.bt_Cancel.Text = "Cancel";
            // 
            // RealbotConfigForm
            // 
            this.AcceptButton = this.bt_OK;
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new Size(327, 117);
            this.Controls.Add(this.lb_Blue);
            this.Controls.Add(this.lb_Red);
            this.Controls.Add(this.bt_Blue);
            this.Controls.Add(this.bt_Red);
            this.Controls.Add(this.bt_OK);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "RealbotConfigForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CoSpace Game - Real Robots";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
