// Stand-in for the maker's AI editor (RED_StateMachine.RED_StateMachineForm). The real editor builds an AI
// library from a state machine; this dialog only lets the user choose a built AI library and the team to
// test it as, and gives a blank picture for each robot component.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RED_StateMachine
{
    public class RED_StateMachineForm : Form
    {
        private TextBox tb_File;
        private Button bt_Browse;
        private RadioButton rb_Blue;
        private RadioButton rb_Red;
        private Button bt_Test;
        private Button bt_Close;

        /// <summary>The AI library to test, or null when the editor was closed without one.</summary>
        public string AIDLL { get; set; }
        public bool bTestingBlue = true;

        public RED_StateMachineForm(string key)
        {
            InitializeComponent();
        }

        public static Image GetComponentImage(int component)
        {
            return new Bitmap(24, 16);
        }

        private void bt_Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog { Filter = "AI library (*.dll;*.so)|*.dll;*.so|All files (*.*)|*.*" };
            if (dlg.ShowDialog() == DialogResult.OK) tb_File.Text = dlg.FileName;
        }

        private void bt_Test_Click(object sender, EventArgs e)
        {
            AIDLL = tb_File.Text.Length > 0 ? tb_File.Text : null;
            bTestingBlue = rb_Blue.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void bt_Close_Click(object sender, EventArgs e)
        {
            AIDLL = null;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            this.tb_File = new TextBox { Location = new Point(12, 12), Size = new Size(300, 20), Name = "tb_File" };
            this.bt_Browse = new Button { Location = new Point(318, 10), Size = new Size(75, 25), Text = "Browse...", Name = "bt_Browse" };
            this.rb_Blue = new RadioButton { Location = new Point(12, 42), AutoSize = true, Text = "Test as Blue", Checked = true, Name = "rb_Blue" };
            this.rb_Red = new RadioButton { Location = new Point(130, 42), AutoSize = true, Text = "Test as Red", Name = "rb_Red" };
            this.bt_Test = new Button { Location = new Point(237, 72), Size = new Size(75, 25), Text = "Test", Name = "bt_Test" };
            this.bt_Close = new Button { Location = new Point(318, 72), Size = new Size(75, 25), Text = "Close", Name = "bt_Close" };
            this.bt_Browse.Click += new EventHandler(this.bt_Browse_Click);
            this.bt_Test.Click += new EventHandler(this.bt_Test_Click);
            this.bt_Close.Click += new EventHandler(this.bt_Close_Click);
            this.ClientSize = new Size(405, 108);
            this.Controls.AddRange(new Control[] { tb_File, bt_Browse, rb_Blue, rb_Red, bt_Test, bt_Close });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "AI Editor";
        }
    }
}
