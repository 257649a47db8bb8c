using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVETIA.Rescue
{
#if DEBUG
    public class RobotDebugInfo : System.Windows.Forms.Form
    {
        private Label label2;
        private RadioButton rB_BLueA;
        private RadioButton rB_RedA;
        private Button bt_Config;
        private Label label1;
        private Panel panel_Info;
        private PictureBox lb_Info;
        private Label label3;
        private Label label4;
        public int DebugRobot = 11;

        private struct VarDisp
        {
            public string Name;
            public string Value;
            public bool bDisp;
        }
        List<VarDisp> VarList_Blue = null, VarList_Red = null;

        private bool _bBlue = true;

        private string SensorDataString = "";
        private System.ComponentModel.IContainer components = null;
        public RobotDebugInfo()
        {

            InitializeComponent();
        }

        private void RobotDebugInfo_Load(object sender, EventArgs e)
        {
            lb_Info.Location = new Point(0, 0);
            lb_Info.Size = panel_Info.Size;

        }
        /// <summary>
        /// Only when VData.Count != VarList.count well update.
        /// Update user Config_info
        /// </summary>
        private void UpdateVarList(List<VarDisp> VData, ref List<VarDisp> VarList)
        {
            if (VData.Count == VarList.Count && VData.Count > 0)
            {
                bool bSame = true;
                for (int i = 0; i < VData.Count; i++)
                {
                    if (VData[i].Name != VarList[i].Name)
                    {
                        bSame = false;
                        break;
                    }
                }

                if (bSame)
                    return;
            }

            List<VarDisp> NewVarList = new List<VarDisp>();

            for (int i = 0; i < VData.Count; i++)
            {
                bool bsame = false;
                foreach (VarDisp v in VarList)
                {
                    if (VData[i].Name == v.Name)
                    {
                        NewVarList.Add(v);
                        bsame = true;
                        break;
                    }    
                }
                if (!bsame)
                {
                    VarDisp v = VData[i];
                    v.bDisp = true;
                    NewVarList.Add(v);
                }
            }

            VarList = NewVarList;
        }
        /// <summary>
        /// get record from All-Value String
        /// </summary>
        private List<VarDisp> UpdateCurData(string text)
        {
            List<VarDisp> CurData = new List<VarDisp>();
            string[] alist = text.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < alist.Length; i++)
            {
                string[] blist = alist[i].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                if (blist.Length != 2)
                    continue;
                VarDisp v;
                v.Name = blist[0];
                v.Value = blist[1];
                v.bDisp = false;
                CurData.Add(v);
            }

            return CurData;
        }

        public void UpdateDebugInfo(string text, bool bBlue)
        {
            _bBlue = bBlue;
            SensorDataString = text;

            lb_Info.Invalidate();
        }

        public void PaintInfo(Graphics g)
        {
            if (VarList_Blue == null)
                VarList_Blue = new List<VarDisp>();
            if (VarList_Red == null)
                VarList_Red = new List<VarDisp>();

            List<VarDisp> curList;

            List<VarDisp> CurData = UpdateCurData(SensorDataString);
            if (_bBlue == true)
            {
                UpdateVarList(CurData, ref VarList_Blue);
                curList = VarList_Blue;
            }
            else
            {
                UpdateVarList(CurData, ref VarList_Red);
                curList = VarList_Red;

            }

            if (CurData.Count != curList.Count)
            {
                MessageBox.Show("Debug Error!");
                return;
            }


            StringFormat sfh = new StringFormat();
            sfh.Alignment = StringAlignment.Near;
            sfh.LineAlignment = StringAlignment.Near;

            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;

            int Height = 0;

            Pen p = new Pen(Brushes.DimGray, 1);

            g.DrawLine(p, 3, 0, 210, 0);
            for (int k = 0; k < CurData.Count; k++)
            {
                if (!curList[k].bDisp)
                    continue;

                
                g.DrawString(curList[k].Name, this.Font, Brushes.White, new Rectangle(5, 4+Height*20, 140,  18), sfh);
                g.DrawString(CurData[k].Value.ToString(), this.Font, Brushes.White, new Rectangle(145, 4 + Height * 20, 50, 18), sfh);

                Height++;
                g.DrawLine(p, 3, Height * 20, 210, Height * 20);
            }
            p.Dispose();
            sfh.Dispose();
            sFormat.Dispose();

            if (4 + 20 * Height >= panel_Info.Size.Height)
                lb_Info.Size = new Size(195, 4 + 20 * Height);
            else
                lb_Info.Size = panel_Info.Size;
               
        }

        private void rB_Robot_CheckedChanged(object sender, EventArgs e)
        {
            if (rB_BLueA.Checked)  DebugRobot = 11;
            if (rB_RedA.Checked)  DebugRobot = 21;
        }

        private void bt_Config_Click(object sender, EventArgs e)
        {
            List<VarDisp> curList;


            if (_bBlue == true)
            {
                curList = VarList_Blue;
            }
            else
            {
                curList = VarList_Red;
            }

            if (curList == null || curList.Count == 0)
                return;

            List<string> VarNames = new List<string>();
            List<bool> bDisp = new List<bool>();
            for (int i = 0; i < curList.Count; i++)
            {
                VarNames.Add(curList[i].Name);
                bDisp.Add(curList[i].bDisp);
            }
            
            DebugConfig c = new DebugConfig(VarNames, bDisp);
            c.ShowDialog();

            if (curList.Count == c.bDisp.Count)
            {
                for (int k = 0; k < curList.Count; k++)
                {
                    VarDisp v;
                    v.Name = curList[k].Name;
                    v.Value = curList[k].Value;
                    v.bDisp = c.bDisp[k];
                    curList[k] = v;
                }
            }
            c.Dispose();
        }

        private void lb_Info_Paint(object sender, PaintEventArgs e)
        {
            PaintInfo(e.Graphics);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.rB_BLueA = new System.Windows.Forms.RadioButton();
            this.rB_RedA = new System.Windows.Forms.RadioButton();
            this.bt_Config = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.panel_Info = new System.Windows.Forms.Panel();
            this.lb_Info = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel_Info.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lb_Info)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.label2.Location = new System.Drawing.Point(27, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(171, 25);
            this.label2.TabIndex = 1;
            this.label2.Text = "Debugging Info";
            // 
            // rB_BLueA
            // 
            this.rB_BLueA.AutoSize = true;
            this.rB_BLueA.Checked = true;
            this.rB_BLueA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rB_BLueA.ForeColor = System.Drawing.Color.DodgerBlue;
            this.rB_BLueA.Location = new System.Drawing.Point(16, 63);
            this.rB_BLueA.Name = "rB_BLueA";
            this.rB_BLueA.Size = new System.Drawing.Size(57, 20);
            this.rB_BLueA.TabIndex = 2;
            this.rB_BLueA.TabStop = true;
            this.rB_BLueA.Text = "Blue";
            this.rB_BLueA.UseVisualStyleBackColor = true;
            this.rB_BLueA.CheckedChanged += new System.EventHandler(this.rB_Robot_CheckedChanged);
            // 
            // rB_RedA
            // 
            this.rB_RedA.AutoSize = true;
            this.rB_RedA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rB_RedA.ForeColor = System.Drawing.Color.Red;
            this.rB_RedA.Location = new System.Drawing.Point(79, 63);
            this.rB_RedA.Name = "rB_RedA";
            this.rB_RedA.Size = new System.Drawing.Size(55, 20);
            this.rB_RedA.TabIndex = 2;
            this.rB_RedA.Text = "Red";
            this.rB_RedA.UseVisualStyleBackColor = true;
            this.rB_RedA.CheckedChanged += new System.EventHandler(this.rB_Robot_CheckedChanged);
            // 
            // bt_Config
            // 
            this.bt_Config.BackColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.bt_Config.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_Config.ForeColor = System.Drawing.Color.White;
            this.bt_Config.Location = new System.Drawing.Point(142, 52);
            this.bt_Config.Name = "bt_Config";
            this.bt_Config.Size = new System.Drawing.Size(75, 43);
            this.bt_Config.TabIndex = 3;
            this.bt_Config.Text = "Config";
            this.bt_Config.UseVisualStyleBackColor = false;
            this.bt_Config.Click += new System.EventHandler(this.bt_Config_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(227, 30);
            this.label1.TabIndex = 5;
            this.label1.Text = "Debugging information is displayed and \r\nupdated only when the program RUNs. ";
            // 
            // panel_Info
            // 
            this.panel_Info.AutoScroll = true;
            this.panel_Info.Controls.Add(this.lb_Info);
            this.panel_Info.Location = new System.Drawing.Point(3, 168);
            this.panel_Info.Name = "panel_Info";
            this.panel_Info.Size = new System.Drawing.Size(215, 377);
            this.panel_Info.TabIndex = 6;
            // 
            // lb_Info
            // 
            this.lb_Info.Location = new System.Drawing.Point(9, 66);
            this.lb_Info.Name = "lb_Info";
            this.lb_Info.Size = new System.Drawing.Size(105, 160);
            this.lb_Info.TabIndex = 0;
            this.lb_Info.TabStop = false;
            this.lb_Info.Paint += new System.Windows.Forms.PaintEventHandler(this.lb_Info_Paint);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.label3.Location = new System.Drawing.Point(8, 149);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 16);
            this.label3.TabIndex = 7;
            this.label3.Text = "Name";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.label4.Location = new System.Drawing.Point(143, 149);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "Value";
            // 
            // RobotDebugInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ClientSize = new System.Drawing.Size(221, 550);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel_Info);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bt_Config);
            this.Controls.Add(this.rB_RedA);
            this.Controls.Add(this.rB_BLueA);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "RobotDebugInfo";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.RobotDebugInfo_Load);
            this.panel_Info.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lb_Info)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
#endif
}
