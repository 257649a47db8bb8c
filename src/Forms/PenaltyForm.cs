/*
 * Shows a Blue and a Red check box, and the Penalty button copies them into bBlueA and bRedA.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVETIA.Rescue
{
    /// <summary>Chooses the teams to penalise: Blue, Red or both.</summary>
    public class PenaltyForm : Form
    {
        public bool bBlueA = false;
        public bool bRedA = false;

        private CheckBox cb_Blue;
        private CheckBox cb_Red;
        private Button bt_OK;
        private Button bt_Cancel;

        public PenaltyForm()
        {
            InitializeComponent();
        }

        private void bt_OK_Click(object sender, EventArgs e)
        {
            bBlueA = cb_Blue.Checked;
            bRedA = cb_Red.Checked;
            // With both boxes unchecked this still returns OK with both flags false; Cancel leaves
            // the flags as they were.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.cb_Blue = new CheckBox();
            this.cb_Red = new CheckBox();
            this.bt_OK = new Button();
            this.bt_Cancel = new Button();
            this.SuspendLayout();
            // 
            // cb_Blue
            // 
            this.cb_Blue.AutoSize = true;
            this.cb_Blue.ForeColor = Color.DodgerBlue;
            this.cb_Blue.Location = new Point(20, 15);
            this.cb_Blue.Name = "cb_Blue";
            this.cb_Blue.Text = "Blue team";
            // 
            // cb_Red
            // 
            this.cb_Red.AutoSize = true;
            this.cb_Red.ForeColor = Color.Red;
            this.cb_Red.Location = new Point(120, 15);
            this.cb_Red.Name = "cb_Red";
            this.cb_Red.Text = "Red team";
            // 
            // bt_OK
            // 
            this.bt_OK.Location = new Point(20, 50);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new Size(75, 25);
            this.bt_OK.Text = "Penalty";
            this.bt_OK.Click += new EventHandler(this.bt_OK_Click);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.DialogResult = DialogResult.Cancel;
            this.bt_Cancel.Location = new Point(120, 50);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new Size(75, 25);
            this.bt_Cancel.Text = "Cancel";
            // 
            // PenaltyForm
            // 
            this.CancelButton = this.bt_Cancel;
            this.ClientSize = new Size(220, 90);
            this.Controls.Add(this.cb_Blue);
            this.Controls.Add(this.cb_Red);
            this.Controls.Add(this.bt_OK);
            this.Controls.Add(this.bt_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "PenaltyForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Penalty";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
