/*
 * Holds an AI library path, typed or picked with a file browser, and shows the team name of an AI
 * the robot already has.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVETIA.Rescue.Lib;

namespace ZALVETIA.Rescue
{
    /// <summary>Chooses the AI library for a virtual robot.</summary>
    public class LoadAIForm : Form
    {
        private Label lb_Team;
        private TextBox tb_File;
        private Button bt_Browse;
        private Button bt_OK;
        private Button bt_Cancel;

        public LoadAIForm(string aiFile, DIY_WheelWithArm_RobotEntity robot)
        {
            InitializeComponent();
            tb_File.Text = aiFile;
            // Without a robot, or with no AI file loaded, the team label stays empty.
            if (robot != null && robot.AI_File != null)
                lb_Team.Text = "Loaded: " + robot.GetTeamName();
        }

        /// <summary>
        /// Returns the box's text as it is, whether browsed or typed; nothing here checks that the
        /// file exists.
        /// </summary>
        public string AIFile
        {
            get { return tb_File.Text; }
        }

        public void SetTitle(string title)
        {
            Text = title;
        }

        private void bt_Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "AI library (*.dll;*.so)|*.dll;*.so|All files (*.*)|*.*";
            dlg.FileName = tb_File.Text;
            // A cancelled browse keeps the old path.
            if (dlg.ShowDialog() == DialogResult.OK)
                tb_File.Text = dlg.FileName;
        }

        private void InitializeComponent()
        {
            this.lb_Team = new Label();
            this.tb_File = new TextBox();
            this.bt_Browse = new Button();
            this.bt_OK = new Button();
            this.bt_Cancel = new Button();
            this.SuspendLayout();
            // 
            // lb_Team
            // 
            this.lb_Team.AutoSize = true;
            this.lb_Team.Location = new Point(12, 45);
            this.lb_Team.Name = "lb_Team";
            this.lb_Team.Text = "";
            // 
            // tb_File
            // 
            this.tb_File.Location = new Point(12, 12);
            this.tb_File.Name = "tb_File";
            this.tb_File.Size = new Size(300, 20);
            // 
            // bt_Browse
            // 
            this.bt_Browse.Location = new Point(318, 10);
            this.bt_Browse.Name = "bt_Browse";
            this.bt_Browse.Size = new Size(75, 25);
            this.bt_Browse.Text = "Browse...";
            this.bt_Browse.Click += new EventHandler(this.bt_Browse_Click);
            // 
            // bt_OK
            // 
            this.bt_OK.DialogResult = DialogResult.OK;
            this.bt_OK.Location = new Point(237, 70);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new Size(75, 25);
            this.bt_OK.Text = "Load";
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = DialogResult.Cancel;
            this.bt_Cancel.Location = new Point(318, 70);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new Size(75, 25);
            this.bt_Cancel.Text = "Cancel";
            // 
            // LoadAIForm
            // 
            this.AcceptButton = this.bt_OK;
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new Size(405, 106);
            this.Controls.Add(this.lb_Team);
            this.Controls.Add(this.tb_File);
            this.Controls.Add(this.bt_Browse);
            this.Controls.Add(this.bt_OK);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "LoadAIForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Load AI";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
