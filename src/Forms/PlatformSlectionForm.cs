/*
 * Lists RscSYS's platforms by name with the current one selected. On OK or double-click it makes
 * the selection current through RscSYS.Select and stores the ICOOL choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CS.Base.Doc;

namespace ZALVETIA.Rescue
{
    /// <summary>Chooses the platform to simulate, and whether the game is an ICOOL submission.</summary>
    public class PlatformSlectionForm : Form
    {
        /// <summary>
        /// Static, so the choice outlasts the dialog and is shown again the next time it opens.
        /// </summary>
        public static bool bICOOL = false;

        private Label label1;
        private ListBox list_Platforms;
        private CheckBox cb_ICOOL;
        private Button bt_OK;

        public PlatformSlectionForm()
        {
            InitializeComponent();
            foreach (RscPlatform p in RscSYS.Platforms)
                list_Platforms.Items.Add(p);
            list_Platforms.SelectedItem = RscSYS.curPltfm;
            cb_ICOOL.Checked = bICOOL;
        }

        private void bt_OK_Click(object sender, EventArgs e)
        {
            // With nothing selected, the current platform is kept.
            if (list_Platforms.SelectedItem != null)
                RscSYS.Select((RscPlatform)list_Platforms.SelectedItem);
            bICOOL = cb_ICOOL.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.list_Platforms = new ListBox();
            this.cb_ICOOL = new CheckBox();
            this.bt_OK = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Text = "Platform:";
            // 
            // list_Platforms
            // 
            this.list_Platforms.Location = new Point(12, 28);
            this.list_Platforms.Name = "list_Platforms";
            this.list_Platforms.Size = new Size(320, 160);
            this.list_Platforms.TabIndex = 0;
            this.list_Platforms.DoubleClick += new EventHandler(this.bt_OK_Click);
            // 
            // cb_ICOOL
            // 
            this.cb_ICOOL.AutoSize = true;
            this.cb_ICOOL.Location = new Point(12, 198);
            this.cb_ICOOL.Name = "cb_ICOOL";
            this.cb_ICOOL.TabIndex = 1;
            this.cb_ICOOL.Text = "ICOOL submission";
            // 
            // bt_OK
            // 
            this.bt_OK.Location = new Point(257, 194);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new Size(75, 25);
            this.bt_OK.TabIndex = 2;
            this.bt_OK.Text = "OK";
            this.bt_OK.Click += new EventHandler(this.bt_OK_Click);
            // 
            // PlatformSlectionForm
            // 
            this.AcceptButton = this.bt_OK;
            this.ClientSize = new Size(344, 230);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.list_Platforms);
            this.Controls.Add(this.cb_ICOOL);
            this.Controls.Add(this.bt_OK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlatformSlectionForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CoSpace Rescue - Platform";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
