/*
 * Compares the typed password with the first line of a file in the program's folder and leaves the
 * result in bOK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CS.Base.Doc;

namespace ZALVETIA.Rescue
{
    /// <summary>Asks a power user the password that the first line of CS.C\RSC\SYS\CLR_PowerUser.sys keeps.</summary>
    public class PasswordForm : Form
    {
        public bool bOK = false;

        private Label label1;
        private TextBox tb_Password;
        private Button bt_OK;

        public PasswordForm()
        {
            InitializeComponent();
        }

        private void bt_OK_Click(object sender, EventArgs e)
        {
            string[] kept = File.ReadAllLines(CSF.Get(CSFolder.RSC_Binary) + @"CS.C\RSC\SYS\CLR_PowerUser.sys");
            // An empty file or an empty first line never matches, and the match is exact and
            // case-sensitive.
            bOK = kept.Length > 0 && kept[0].Length > 0 && tb_Password.Text == kept[0];
            // OK is returned even on a mismatch, so callers must test bOK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.tb_Password = new TextBox();
            this.bt_OK = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Password:";
            // 
            // tb_Password
            // 
            this.tb_Password.Location = new Point(80, 12);
            this.tb_Password.Name = "tb_Password";
            this.tb_Password.PasswordChar = '*';
            this.tb_Password.Size = new Size(150, 20);
            // 
            // bt_OK
            // 
            this.bt_OK.Location = new Point(155, 42);
            this.bt_OK.Name = "bt_OK";
            this.bt_OK.Size = new Size(75, 25);
            this.bt_OK.Text = "OK";
            this.bt_OK.Click += new EventHandler(this.bt_OK_Click);
            // 
            // PasswordForm
            // 
            this.AcceptButton = this.bt_OK;
            this.ClientSize = new Size(244, 78);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_Password);
            this.Controls.Add(this.bt_OK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "PasswordForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Power User";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
