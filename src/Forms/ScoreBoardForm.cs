/*
 * Renders a scoreboard image and keeps a borderless, topmost form sized and placed over another
 * application's window, which is found by its title. Each UpdateInfo call first runs OnMoveResize,
 * which repositions the form only once the target window's rectangle has held still for several
 * calls. It then draws the time, team scores, names, the latest score events, tilted gem totals
 * and coloured gem slots onto a copy of a background bitmap. The finished bitmap becomes the
 * picture box's background, and the previous one is disposed on the next update. Dragging the form
 * with the left mouse button moves it like a title bar.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ZALVETIA.Rescue.Lib;

using Base = CS.Base;

namespace ZALVETIA.Rescue
{
    public class ScoreBoardForm :  System.Windows.Forms.Form
    {
        /// <summary>
        /// Sent after ReleaseCapture, these make Windows treat a click on the form as a press on a
        /// caption, so the borderless form can be dragged.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        string GameTime;

        PictureBox pictureBox1;


        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string sClassName, string sAppName);
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        /// <summary>
        /// Cached handle of the target window, shared by all instances; it stays zero until
        /// FindWindow succeeds.
        /// </summary>
        static IntPtr MSRDS_HWND = IntPtr.Zero;
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            /// <summary>
            /// Converts edge coordinates to position and size, e.g. Left 10, Right 110 gives width
            /// 100.
            /// </summary>
            public Rectangle ToRectangle()
            {
                return new Rectangle(Left, Top, Right - Left, Bottom - Top);
            }
        }

        /// <summary>
        /// Falls back to the whole virtual screen when the call fails, throws, or reports zero
        /// width, so callers always get a usable rectangle.
        /// </summary>
        public static Rectangle GetWindowRect(IntPtr hWnd)
        {
            try
            {
                // Debug.Assert only fires in debug builds; release builds go straight to the
                // native call.
                Debug.Assert(hWnd != IntPtr.Zero);

                RECT rct = new RECT();
                if (!GetWindowRect(hWnd, ref rct))
                    throw new System.Exception("GetWindowRect failed");
                if (rct.Left != rct.Right)
                    return rct.ToRectangle();
                return new Rectangle(0, 0, SystemInformation.VirtualScreen.Width, SystemInformation.VirtualScreen.Height);
            }
            catch
            {
                return new Rectangle(0, 0, SystemInformation.VirtualScreen.Width, SystemInformation.VirtualScreen.Height);
            }
        }
        public ScoreBoardForm()
        {

            InitializeComponent();

        }

        private void ScoreBoardForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)   //判断点击的是不是左键  
            {
                ReleaseCapture();
                SendMessage(
                    this.Handle,
                    WM_NCLBUTTONDOWN,
                    HT_CAPTION,
        0);
            }
        }

        /// <summary>
        /// Looks the window up by title only while no handle is cached; a found handle is reused on
        /// every later call.
        /// </summary>
        private Rectangle GetRSRect()
        {
            if (MSRDS_HWND == IntPtr.Zero)
            {
                MSRDS_HWND = FindWindow(null, "Microsoft Visual Simulation Environment 4");
            }
            if (MSRDS_HWND == IntPtr.Zero)
                return new Rectangle(0, 0, SystemInformation.VirtualScreen.Width, SystemInformation.VirtualScreen.Height);
            else
                return GetWindowRect(MSRDS_HWND);
        }

        System.Drawing.Bitmap BKBmp = null;
        Rectangle curRect = new Rectangle();

        public int StableCount = 0;
        Bitmap target = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Loads the background once and returns a copy each time, so callers can draw on and
        /// dispose the result without touching the cached bitmap.
        /// </summary>
        private Bitmap GetBackGroundBMP()
        {
            try
            {
                if (BKBmp == null)
                {
                    string filename = Base.Doc.CSF.Get(Base.Doc.CSFolder.Rescue) + "ScorebarRSC.png";
                    // The PNG is only used when an ".enc" archive sits beside it; any stale PNG is
                    // deleted first so the one unpacked from the archive is loaded.
                    if (System.IO.File.Exists(filename + ".enc"))
                    {
                        if (System.IO.File.Exists(filename))
                            System.IO.File.Delete(filename);
                        CLR.Archive.UnZipFile(filename + ".enc", CLR.Archive.GetMap());
                        BKBmp = new Bitmap(filename);
                    }
                }
                // With no archive, or on any exception, the built-in resource image is used
                // instead.
                if (BKBmp == null)
                    return Rescue.Properties.Resources.Rescue_UI_SCORE_BAR_RCAP;
                return (Bitmap)BKBmp.Clone();
            }
            catch
            {
                return Rescue.Properties.Resources.Rescue_UI_SCORE_BAR_RCAP;
            }
        }

        /// <summary>
        /// Sets the full 1366x97 layout size, then halves it to 683x48 (97 × 0.5 = 48.5, truncated)
        /// until OnMoveResize resizes it.
        /// </summary>
        private void ScoreBoardForm_Load(object sender, EventArgs e)
        {
            this.Size = new Size(1366, 97);
            pictureBox1.Size = new Size(1366, 97);

            this.Size = new Size((int)(this.Size.Width * 0.5), (int)(this.Size.Height * 0.5));
            pictureBox1.Size = this.Size;
            pictureBox1.Location = new Point(0, 0);
        }

        /// <summary>
        /// Builds an 18x10 slanted quadrilateral; the blue one leans right (bottom edge shifted +3)
        /// and the red one leans left (shifted -3), and the last point closes it.
        /// </summary>
        private GraphicsPath GetPath(bool bBlue,int x,int y)
        {
            if (bBlue)
            {
                GraphicsPath path =new GraphicsPath();
                Point[] pts ={
                    new Point(x, y),
                    new Point(x+18, y),
                    new Point(x+21, y+10),
                    new Point(x+3, y+10),
                    new Point(x, y)
                    };
                path.AddLines(pts);
                return path;
            }
            else
            {
                GraphicsPath path = new GraphicsPath();
                Point[] pts ={
                    new Point(x, y),
                    new Point(x+18, y),
                    new Point(x+15, y+10),
                    new Point(x-3, y+10),
                    new Point(x, y)
                    };
                path.AddLines(pts);
                return path;
            }
        }
        /// <summary>
        /// Maps slot IDs 0–5 to two columns 30 px apart on rows at y 76, 58 and 40. Blue rows shift
        /// 7 px left per row up and red rows 7 px right, following the slant of the bar. Any other
        /// ID gives null.
        /// </summary>
        private GraphicsPath GetPath(bool bBlue, int ID)
        {
            if (bBlue)
            {
                if (ID == 0)
                    return GetPath(true, 383, 76);
                else if (ID == 1)
                    return GetPath(true, 413, 76);
                else if (ID == 2)
                    return GetPath(true, 376, 58);
                else if (ID == 3)
                    return GetPath(true, 406, 58);
                else if (ID == 4)
                    return GetPath(true, 369, 40);
                else if (ID == 5)
                    return GetPath(true, 399, 40);
            }
            else
            {
                if (ID == 0)
                    return GetPath(false, 935, 76);
                else if (ID == 1)
                    return GetPath(false, 965, 76);
                else if (ID == 2)
                    return GetPath(false, 942, 58);
                else if (ID == 3)
                    return GetPath(false, 972, 58);
                else if (ID == 4)
                    return GetPath(false, 949, 40);
                else if (ID == 5)
                    return GetPath(false, 979, 40);
            }
            return null;
        }
        /// <summary>
        /// Acts only when StableCount reaches exactly 3, i.e. on the third call in a row that sees
        /// the same rectangle, so the form is moved once per settled window position rather than on
        /// every call.
        /// </summary>
        private void OnMoveResize()
        {
            Rectangle rt = GetRSRect();
            if (curRect == rt)
            {
                StableCount++;
                if (StableCount > 2 && StableCount < 4)
                {
                    // Target windows narrower than 600 px hide the form, which also makes
                    // UpdateInfo skip drawing.
                    if (rt.Size.Width < 600)
                    {
                        this.Visible = false;
                    }
                    else
                    {
                        this.Visible = true;
                        // The 8 and 28 offsets place the bar inside the target window's border and
                        // below its caption.
                        this.Location = new Point(rt.X + 8, rt.Y + 28);
                        // Scales from the 1366 px design width, e.g. a 683 px window gives ratio
                        // 0.5 and size 667x48; ratio × 1366 is the window width, less 16 for the
                        // borders.
                        float ratio = rt.Width / 1366.0f;
                        this.Size = new Size((int)(ratio * 1366) - 16, (int)(97.0f * ratio));
                        pictureBox1.Size = this.Size;
                    }
                }
            }
            else
            {
                // Any change restarts the count, so a window still being moved or resized never
                // triggers repositioning.
                curRect = rt;
                StableCount = 0;
            }
        }

        /// <summary>
        /// Draws each digit of the score rotated by ±18 degrees around the origin. Each target
        /// point is pre-rotated the opposite way so that the text lands near (cX, cY).
        /// </summary>
        private void TurnTextDisplay(int score, int cX, int cY, Graphics g, float degree)
        {
            Font font1 = new Font("Arial", 20, FontStyle.Bold);

            SizeF size;
            size = g.VisibleClipBounds.Size;

            g.TranslateTransform(0, 0);
            g.RotateTransform(degree);

            // Sine and cosine of 18 degrees; they are only correct for the ±18 values passed by
            // UpdateInfo.
            float sinValue = (float)(0.30902);
            float cosValue = (float)(0.95105);
            if (degree < 0)
                sinValue = -sinValue;
            string str = score.ToString();
            for (int i = 0; i < str.Length; i++)
            {
                // Digits are 14 px apart and centred on cX + 7, e.g. score 12 at cX 374 puts the
                // digits at x 367 and 381.
                float x = cX + 7 - str.Length * 7 + i * 14;
                float newX = x * cosValue + cY * sinValue;
                float newY = -x * sinValue + cY * cosValue;
                g.DrawString(str[i].ToString(), font1, Brushes.Black, newX, newY);
            }

            // Resets the rotation so later drawing on the same Graphics is not tilted.
            g.ResetTransform();
            font1.Dispose();
        }
        /// <summary>
        /// Gem types not listed here are drawn light gray.
        /// </summary>
        private Brush GetGemDrawColor(GemType type)
        {
            if (type == GemType.Gray)
                return Brushes.Black;
            else if (type == GemType.Cyan)
                return Brushes.Cyan;
            else if (type == GemType.Pindo)
                return Brushes.Red;
            else if (type == GemType.PindoEx || type == GemType.Buried)
                return Brushes.HotPink;
            else if (type == GemType.TwoIceWithLock || type == GemType.OneIceWithLock)
                return Brushes.DeepPink;
            else return Brushes.LightGray;
        }
        /// <summary>
        /// Coordinates below are pixels on the background bitmap; the picture box stretches it to
        /// the form's current size. If ICOOL_BMPFile is given, the composed image is also written
        /// there as a BMP, replacing any existing file.
        /// </summary>
        public void UpdateInfo(string TimeString, List<ControlForm.SBInfoItem> SBInfo, string ICOOL_BMPFile = null)
        {
            OnMoveResize();

            // When OnMoveResize has hidden the form, nothing is drawn and the previous image
            // stays.
            if (this.Visible == false)
                return;

            GameTime = TimeString;

            if (target != null)
                target.Dispose();

            target = GetBackGroundBMP();
            Graphics g = Graphics.FromImage(target);

            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;

            StringFormat sfh = new StringFormat();
            sfh.Alignment = StringAlignment.Near;
            sfh.LineAlignment = StringAlignment.Near;

            StringFormat sff = new StringFormat();
            sff.Alignment = StringAlignment.Far;
            sff.LineAlignment = StringAlignment.Far;

            Font font = new Font("Arial Black", 30);

            g.DrawString(GameTime, font, Brushes.Black, new Rectangle(600, 38, 160, 40), sFormat);


            font.Dispose();
            font = new Font("Arial", 30);
            g.DrawString(GameInfo.BlueTeam.Score.ToString(), font, Brushes.White, new Rectangle(449, 38, 120, 40), sFormat);
            g.DrawString(GameInfo.RedTeam.Score.ToString(), font, Brushes.White, new Rectangle(796, 38, 120, 40), sFormat);

            font.Dispose();
            font = new Font("System", 15);
            g.DrawString(GameInfo.BlueTeam.Name, font, Brushes.Black, new Rectangle(456, 71, 180, 24), sFormat);
            g.DrawString(GameInfo.RedTeam.Name, font, Brushes.Black, new Rectangle(730, 71, 180, 24), sFormat);

            // Shows only the last four entries, e.g. six entries display indices 2 to 5.
            int startIndex = SBInfo.Count - 4;
            if (startIndex < 0)
                startIndex = 0;
            int index = 0;
            for (int i = startIndex; i < SBInfo.Count; i++)
            {
                int Height = 3 + index * 22;

                // Rows step left as they go down to follow the bar's slant: row 0 (y 3) gives left
                // 1041, row 3 (y 69) gives 1042 − 2346/97 = 1018.
                int left = 1042 - (Height * 34 / 97);
                // Only Blue1 gets the blue car icon; every other robot ID gets the red one.
                if (SBInfo[i].robID == RobotID.Blue1)
                    g.DrawImage(Rescue.Properties.Resources.BlueCar_28x19, new Rectangle(left - 6, Height + 5, 24, 16));
                else
                    g.DrawImage(Rescue.Properties.Resources.RedCar_28x19, new Rectangle(left - 6, Height + 5, 24, 16));

                font.Dispose();
                font = new Font("Arial Black", 12);
                g.DrawString(SBInfo[i].ShowInfo, font, Brushes.White, new Rectangle(left + 20, Height, 320, 22), sfh);
                index++;

            }


            TurnTextDisplay(GameInfo.BlueTeam.RobA.GetTotalGemScore(), 374, 15, g, -18);
            TurnTextDisplay(GameInfo.RedTeam.RobA.GetTotalGemScore(), 972, 10, g, 18);

            // Fills all six gem slots per team, each coloured by the gem type held in that slot.
            for (int i = 0; i < 6; i++)
            {
                using (GraphicsPath path = GetPath(true, i)) g.FillPath(GetGemDrawColor(GameInfo.BlueTeam.RobA.GetGemType(i)), path);
                using (GraphicsPath path = GetPath(false, i)) g.FillPath(GetGemDrawColor(GameInfo.RedTeam.RobA.GetGemType(i)), path);
            }






            if (ICOOL_BMPFile != null)
            {
                using (System.IO.Stream s = System.IO.File.Create(ICOOL_BMPFile)) target.Save(s, System.Drawing.Imaging.ImageFormat.Bmp);
            }

            pictureBox1.BackgroundImage = target;
            pictureBox1.Invalidate();

            // Called a second time so each update advances the stability count by two, and the
            // form settles one update sooner.
            OnMoveResize();
            font.Dispose();
            sFormat.Dispose();
            sfh.Dispose();
            sff.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Draws the last time string straight onto the form's surface, centred in a 320x80 box.
        /// </summary>
        private void ScoreBoardForm_Paint(object sender, PaintEventArgs e)
        {
            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;
            StringFormat sfh = new StringFormat();
            sfh.Alignment = StringAlignment.Near;
            sfh.LineAlignment = StringAlignment.Near;
            StringFormat sff = new StringFormat();
            sff.Alignment = StringAlignment.Far;
            sff.LineAlignment = StringAlignment.Far;
            Font font = new Font("Elephant", 24);

            e.Graphics.DrawString(GameTime, font, Brushes.White, new Rectangle(0, 10, 320, 80), sFormat);
            font.Dispose();
            sFormat.Dispose();
            sfh.Dispose();
            sff.Dispose();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initial layout only; the 1354x97 client size is replaced in ScoreBoardForm_Load and
        /// later by OnMoveResize.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(782, 63);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // ScoreBoardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1354, 97);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Elephant", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ScoreBoardForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ScoreBoardForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ScoreBoardForm_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ScoreBoardForm_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
