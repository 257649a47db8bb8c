/*
 * Lists each debug variable with a check box set from disp, and on OK writes the checks back into
 * bDisp in the same order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVETIA.Rescue
{
    /// <summary>Chooses which variables of the AI's debug text are shown.</summary>
    public class DebugConfig : Form
    {
        public List<bool> bDisp;

        private CheckedListBox list_Vars;
        private Button bt_OK;

        public DebugConfig(List<string> names, List<bool> disp)
        {
            InitializeComponent();
            // bDisp is a copy, so the caller's list is left alone; if the window is closed without
            // OK, bDisp keeps the values passed in.
            bDisp = new List<bool>(disp);
            for (int i = 0; i < names.Count; i++)
                list_Vars.Items.Add(names[i], disp[i]);
        }

        private void bt_OK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < list_Vars.Items.Count; i++)
                bDisp[i] = list_Vars.GetItemChecked(i);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.list_Vars = new CheckedListBox();
            this.bt_OK = new Button();
            this.SuspendLayout();
            // 
            // list_Vars
            // 
            this.list_Vars.CheckOnClick = true;
            this.list_Vars.Location = new Point(8, 8);
            this.list_Vars.Name = "list_Vars";
            this.list_Vars.Size = new Size(200, 300);
            // 
            // bt_OK
            // 
            this.bt_OK.Location = new Point(133, 315);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new Size(75, 25);
            this.bt_OK.Text = "OK";
            this.bt_OK.Click += new EventHandler(this.bt_OK_Click);
            // 
            // DebugConfig
            // 
            this.AcceptButton = this.bt_OK;
            this.ClientSize = new Size(216, 348);
            this.Controls.Add(this.list_Vars);
            this.Controls.Add(this.bt_OK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "DebugConfig";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Debug Variables";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
