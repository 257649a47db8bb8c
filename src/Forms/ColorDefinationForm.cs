/*
 * Lets the user edit a robot entity's list of color ranges against its live front-camera image,
 * and export them as a C header. Range objects are edited in place inside the robot's own list,
 * while a cloned snapshot in `colors` is kept so Cancel can put the old list back. Each spinner or
 * color-space change writes every editor value into the selected range, then rebuilds the robot's
 * lookup table. A timer shows the robot's current frame; hovering reads a pixel as RGB and HSL,
 * and clicking copies a 16×16 patch into a zoomed box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
namespace ZALVETIA.Rescue
{
    public class ColorDefinationForm : Form
    {
        /// <summary>
        /// Index of `curColor` in the list box, used to re-assign that slot when the name changes;
        /// set to -1 after a delete.
        /// </summary>
        private int selected_idx;
        private PictureBox lb_SimuImage;
        private ListBox list_Colors;
        private RadioButton radio_RGB;
        private RadioButton radio_HSL;
        private Button bt_Add_Color;
        private Button bt_Del_Color;
        private Button bt_Save;
        private RadioButton radio_Origin;
        private RadioButton radio_ColorCoded;
        private Button bt_Cancel;
        private Label label1;
        private Label label2;
        private Label label_R;
        private Label label_G;
        private Label label_B;
        private NumericUpDown nUD_Min1;
        private NumericUpDown nUD_Max1;
        private NumericUpDown nUD_Min2;
        private NumericUpDown nUD_Max2;
        private NumericUpDown nUD_Min3;
        private NumericUpDown nUD_Max3;
        private System.Windows.Forms.Timer Image_Update;
        /// <summary>
        /// Robot entity whose `colors` list, color-space flag, lookup table and camera bitmap this
        /// form reads and changes directly.
        /// </summary>
        private ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity rob = null;
        /// <summary>
        /// Snapshot of clones taken when the form opens; only Cancel reads it, cloning again so the
        /// snapshot stays unchanged across repeated cancels.
        /// </summary>
        private List<ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange> colors = new List<ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange>();
        private TextBox textBox_Name;
        private Label label6;
        /// <summary>
        /// Range currently being edited; it is the same object stored in `rob.colors`, so edits
        /// reach the robot at once.
        /// </summary>
        private ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange curColor = null;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        /// <summary>
        /// True while a selected range is loaded into the spinners, so their ValueChanged handlers
        /// neither clamp nor write back half-loaded values.
        /// </summary>
        private bool bColors_Selected_Update = false;
        private Label label_RGB;
        private Label label_HSL;
        private PictureBox pictureBox2;
        private Button bt_C_Code;
        private Label label_XY;
        private Label label3;
        private NumericUpDown nUD_Min_A;
        private NumericUpDown nUD_Max_A;
        private IContainer components = null;

        /// <summary>
        /// Setting the radio buttons here fires their CheckedChanged handlers, which copy the
        /// color-space and image-type flags back to the robot and rebuild its lookup table before
        /// the form is shown.
        /// </summary>
        public ColorDefinationForm(ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity csbot)
        {
            this.rob = csbot;
            InitializeComponent();

            if (rob.colors != null)
            {
                foreach (ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange c in rob.colors)
                {
                    colors.Add(c.Clone());
                    list_Colors.Items.Add(c);
                }
            }

            radio_RGB.Checked = rob.bRGBColorSpace;
            radio_HSL.Checked = !rob.bRGBColorSpace;
            radio_ColorCoded.Checked = rob.bColorCodedImage;
            radio_Origin.Checked = !rob.bColorCodedImage;

            rob.bShowFrontCam = true;
        }

        /// <summary>
        /// Relabels the three channel rows, then copies all eight spinner values and the name into
        /// `curColor` as a whole, not just the changed one. With nothing selected, it still applies
        /// the color space and rebuilds the table.
        /// </summary>
        void UpdateColorRange()
        {
            if (radio_RGB.Checked)
            {
                label_R.Text = "R";
                label_G.Text = "G";
                label_B.Text = "B";
                // Only the first channel's limit is set again; the HSL branch changes labels only
                // and leaves every spinner limit as the designer set it.
                nUD_Min1.Maximum = 255;
                nUD_Max1.Maximum = 255;
            }
            else
            {
                label_R.Text = "H";
                label_G.Text = "S";
                label_B.Text = "L";
            }

            if (curColor == null)
            {
                rob.bRGBColorSpace = radio_RGB.Checked;
                rob.InitLookupTable();
                return;
            }

            curColor.Name = textBox_Name.Text;
            curColor.Min1 = (int)nUD_Min1.Value;
            curColor.Min2 = (int)nUD_Min2.Value;
            curColor.Min3 = (int)nUD_Min3.Value;
            curColor.AMin = (int)nUD_Min_A.Value;

            curColor.Max1 = (int)nUD_Max1.Value;
            curColor.Max2 = (int)nUD_Max2.Value;
            curColor.Max3 = (int)nUD_Max3.Value;
            curColor.AMax = (int)nUD_Max_A.Value;

            rob.bRGBColorSpace = radio_RGB.Checked;
            rob.InitLookupTable();
        }

        /// <summary>
        /// Also handles the Area Max spinner (wired in InitializeComponent), so it keeps both the
        /// third-channel and the area pairs ordered.
        /// </summary>
        private void nUD_Max3_ValueChanged(object sender, EventArgs e)
        {
            if (bColors_Selected_Update)
                return;

            // Lowering a max below its min drags the min down with it, so min ≤ max holds for each
            // pair before the range is stored.
            if (nUD_Max3.Value < nUD_Min3.Value)
                nUD_Min3.Value = nUD_Max3.Value;

            if (nUD_Max_A.Value < nUD_Min_A.Value)
                nUD_Min_A.Value = nUD_Max_A.Value;

            UpdateColorRange();
        }

        private void nUD_Max2_ValueChanged(object sender, EventArgs e)
        {
            if (bColors_Selected_Update)
                return;

            if (nUD_Max2.Value < nUD_Min2.Value)
                nUD_Min2.Value = nUD_Max2.Value;

            UpdateColorRange();
        }

        private void nUD_Max1_ValueChanged(object sender, EventArgs e)
        {
            if (bColors_Selected_Update)
                return;

            if (nUD_Max1.Value < nUD_Min1.Value)
                nUD_Min1.Value = nUD_Max1.Value;

            UpdateColorRange();
        }

        private void nUD_Min1_ValueChanged(object sender, EventArgs e)
        {
            if (bColors_Selected_Update)
                return;

            if (nUD_Min1.Value > nUD_Max1.Value)
                nUD_Max1.Value = nUD_Min1.Value;

            UpdateColorRange();
        }

        private void nUD_Min2_ValueChanged(object sender, EventArgs e)
        {
            if (bColors_Selected_Update)
                return;

            if (nUD_Min2.Value > nUD_Max2.Value)
                nUD_Max2.Value = nUD_Min2.Value;

            UpdateColorRange();
        }

        /// <summary>
        /// Also handles the Area Min spinner; raising a min above its max pushes the max up, e.g.
        /// Min3 set to 120 while Max3 is 90 makes Max3 120.
        /// </summary>
        private void nUD_Min3_ValueChanged(object sender, EventArgs e)
        {
            if (bColors_Selected_Update)
                return;

            if (nUD_Min3.Value > nUD_Max3.Value)
                nUD_Max3.Value = nUD_Min3.Value;

             if (nUD_Min_A.Value > nUD_Max_A.Value)
                nUD_Max_A.Value = nUD_Min_A.Value;

            UpdateColorRange();
        }

        /// <summary>
        /// Runs after the constructor, re-taking the Cancel snapshot from the robot's list as it
        /// stands when the form first shows.
        /// </summary>
        private void ColorDefinationForm_Load(object sender, EventArgs e)
        {
            colors.Clear();
            foreach (ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange c in rob.colors)
                colors.Add(c.Clone());
            lb_SimuImage.Size = new Size(320, 240);
        }

        /// <summary>
        /// The new range starts all zeros and becomes `curColor` without being selected in the
        /// list, so the spinners keep showing their old values and the next edit writes all of them
        /// into it.
        /// </summary>
        private void bt_Add_Color_Click(object sender, EventArgs e)
        {
            ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange c = new ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange("", 0, 0, 0, 0, 0, 0);
            rob.colors.Add(c);
            list_Colors.Items.Add(c);
            curColor = c;
            selected_idx = list_Colors.Items.Count - 1;
        }

        private void bt_Del_Color_Click(object sender, EventArgs e)
        {
            if (list_Colors.SelectedItem == null)
            {
                MessageBox.Show("Please select a Color");
                return;
            }

            // The item is removed from the robot's list and the list box alike, since both hold
            // the same object.
            rob.colors.Remove((ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange)list_Colors.SelectedItem);
            list_Colors.Items.Remove(list_Colors.SelectedItem);
            curColor = null;
            selected_idx = -1;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (curColor != null)
            {
                curColor.Name = textBox_Name.Text;
                // Re-assigning the same object to its slot makes the list box refresh that entry's
                // text with the new name.
                list_Colors.Items[selected_idx] = curColor;
            }

            list_Colors.Invalidate();
        }

        private void list_Colors_SelectedIndexChanged(object sender, EventArgs e)
        {
            curColor = (ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange)list_Colors.SelectedItem;
            if (curColor == null)
                return;

            // Without this guard, loading Min1 = 200 while Max1 still shows 50 would push Max1 to
            // 200 and store it in the range before Max1 is loaded, changing the range being shown.
            // Each assignment to a spinner's Value must lie within its 0–255 bounds.
            bColors_Selected_Update = true;
            selected_idx = list_Colors.SelectedIndex;

            textBox_Name.Text = curColor.Name;
            nUD_Min1.Value = curColor.Min1;
            nUD_Min2.Value = curColor.Min2;
            nUD_Min3.Value = curColor.Min3;
            nUD_Min_A.Value = curColor.AMin;

            nUD_Max1.Value = curColor.Max1;
            nUD_Max2.Value = curColor.Max2;
            nUD_Max3.Value = curColor.Max3;
            nUD_Max_A.Value = curColor.AMax;
            bColors_Selected_Update = false;
        }

        private void radio_RGB_CheckedChanged(object sender, EventArgs e)
        {
            UpdateColorRange();
        }

        private void radio_HSL_CheckedChanged(object sender, EventArgs e)
        {
            UpdateColorRange();
        }

        private void radio_ColorCoded_CheckedChanged(object sender, EventArgs e)
        {
            rob.bColorCodedImage = radio_ColorCoded.Checked;
        }

        /// <summary>
        /// Polls the robot's front-camera bitmap on each timer tick; the robot keeps ownership, so
        /// the form never disposes it.
        /// </summary>
        private void Image_Update_Tick(object sender, EventArgs e)
        {
            lb_SimuImage.BackgroundImage = rob.FrontCamBMP;
        }

        private void bt_Save_Click(object sender, EventArgs e)
        {
            rob.SaveColorRanges();
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // Using the MouseEventArgs parameter
            // in the event-handling method.
            if (lb_SimuImage.BackgroundImage == null)
                return;

            // Box coordinates are used directly as bitmap pixels, clamped to 0–319 and 0–239 to
            // match the 320×240 box.
            int x = e.X > 319 ? 319 : (e.X < 0 ? 0 : e.X);
            int y = e.Y > 239 ? 239 : (e.Y < 0 ? 0 : e.Y);
            Color pixel = ((Bitmap)lb_SimuImage.BackgroundImage).GetPixel(x, y);

            int H = 0, S = 0, I = 0;
            rob.RGB2HSI(pixel.R, pixel.G, pixel.B, ref H, ref S, ref I);
            label_RGB.Text = "RGB -- R:" + pixel.R + ", G:" + pixel.G + ", B:" + pixel.B;
            label_HSL.Text = "HSL -- H:" + H + ", S:" + S + ", L:" + I;
            // Y is shown flipped so the bottom row reads 0, e.g. a pointer at the top row (y = 0)
            // shows Y:239.
            label_XY.Text = "(X:" + x + ", Y:" + (239 - y) + ");";
        }

        /// <summary>
        /// Returns a new bitmap of the section's size with that region drawn at its origin; the
        /// caller owns and must dispose it.
        /// </summary>
        private Bitmap BMPCopy(Bitmap srcBitmap, Rectangle section)
        {
            // Create the new bitmap and associated graphics object
            Bitmap bmp = new Bitmap (section.Width, section.Height);
            Graphics g = Graphics.FromImage(bmp);

            // Draw the specified section of the source bitmap to the new one
            g.DrawImage(srcBitmap, 0, 0, section, GraphicsUnit.Pixel);

            // Clean up
            g.Dispose();

            // Return the bitmap
            return bmp;
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
        }

        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            // Using the MouseEventArgs parameter
            // in the event-handling method.
            if (lb_SimuImage.BackgroundImage == null)
                return;

            // Subtracting 8 centres the 16×16 patch on the click, and the clamp keeps it inside
            // the frame, e.g. a click at (5, 230) gives a patch starting at (0, 222).
            int x = e.X - 8 ;
            int y = e.Y - 8 ;

            x = x > 303 ? 303 : (x < 0 ? 0 : x);
            y = y > 223 ? 223 : (y < 0 ? 0 : y);

            // The previous patch is disposed only after the new one is shown, so the box never
            // holds a disposed image.
            Image old = pictureBox2.BackgroundImage;
            pictureBox2.BackgroundImage = BMPCopy((Bitmap)lb_SimuImage.BackgroundImage, new Rectangle(x, y, 16, 16));
            if (old != null)
                old.Dispose();
        }

        private void pictureBox2_MouseMove(object sender, MouseEventArgs e)
        {
            // Using the MouseEventArgs parameter
            // in the event-handling method.
            if (pictureBox2.BackgroundImage == null)
                return;

            int x = e.X >= pictureBox2.Width ? pictureBox2.Width - 1 : (e.X < 0 ? 0 : e.X);
            int y = e.Y >= pictureBox2.Height ? pictureBox2.Height - 1 : (e.Y < 0 ? 0 : e.Y);
            // Scales box coordinates onto the 16×16 patch, e.g. x = 170 in the 171-pixel-wide box
            // gives 170·16/171 = 15, so the index stays within 0–15.
            x = x * 16 / pictureBox2.Width;
            y = y * 16 / pictureBox2.Height;
            Color pixel = ((Bitmap)pictureBox2.BackgroundImage).GetPixel(x, y);

            int H = 0, S = 0, I = 0;
            rob.RGB2HSI(pixel.R, pixel.G, pixel.B, ref H, ref S, ref I);
            label_RGB.Text = "RGB -- R:" + pixel.R + ", G:" + pixel.G + ", B:" + pixel.B;
            label_HSL.Text = "HSL -- H:" + H + ", S:" + S + ", L:" + I;
        }

        /// <summary>
        /// Restores the robot's list from fresh clones of the snapshot, refills the list box with
        /// those new objects and rebuilds the lookup table; the form stays open.
        /// </summary>
        private void bt_Cancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Quit without save changes?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            rob.colors.Clear();
            list_Colors.Items.Clear();
            curColor = null;
            foreach (ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange c in colors)
            {
                rob.colors.Add(c.Clone());
                list_Colors.Items.Add(rob.colors[rob.colors.Count - 1]);
            }
            rob.InitLookupTable();
        }

        private void bt_C_Code_Click(object sender, EventArgs e)
        {
            string code = "";
            code += "//////////////////////////\r\n";
            code += "//Color Defination\r\n";
            code += "\r\n";
            if (rob.bRGBColorSpace)
                code += "#define RGB_COLOR\r\n\r\n";
            else
                code += "//#define RGB_COLOR\r\n\r\n";
            code += "//if RGB_COLOR is defined,  Color Range is { R-Min, R-Max, G-Min, G-Max, B-Min, B-Max, Area-Min, Area-Max};\r\n";
            code += "//if RGB_COLOR isn't defined,  Color Range is { H-Min, H-Max, S-Min, S-Max, L-Min, L-Max,Area-Min, Area-Max};\r\n";
            code += "//The unit of area is cm2, the red color patch should be no less than 9 cm2 and no larger than 76 cm2\r\n\r\n";
            if (rob.colors.Count == 0)
            {
                code += "unsigned char Color_Range[1][8] = {{0,255,0,255,0,255,0,0}};\r\n";
            }
            else
            {
                // Each row is Min1, Max1, Min2, Max2, Min3, Max3, AMin, AMax. With two ranges this
                // declares Color_Range[3][8] with two written rows, which C zero-fills to the
                // third, and max_color = 2. With no ranges, one full-span row with zero area is
                // written and max_color = 0.
                code += "unsigned char Color_Range[" + (rob.colors.Count + 1) + "][8] = {\r\n";
                foreach (ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange c in rob.colors)
                {
                    code += "    {" + c.Min1 + "," + c.Max1 + "," + c.Min2 + "," + c.Max2 + "," + c.Min3 + "," + c.Max3 + "," + c.AMin + "," + c.AMax + "},\r\n";
                }
                code += "};\r\n";
            }
            code += "int max_color = " + rob.colors.Count + ";\r\n";
            code += "\r\n";
            code += "//End   Color Defination\r\n";
            code += "//////////////////////////\r\n";

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = "Color.h";
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "Head File|*.h|ALL File|*.*";
            saveFileDialog.Title = "Save";
            // Nothing is written if the dialog is cancelled.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                System.IO.File.WriteAllText(saveFileDialog.FileName, code);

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
        /// Builds and places every control. Each of the eight spinners is limited to 0–255, and the
        /// area spinners share the third-channel handlers. The image timer starts enabled at the
        /// default WinForms interval, so frames begin updating as soon as the form exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.list_Colors = new ListBox();
            this.radio_RGB = new RadioButton();
            this.radio_HSL = new RadioButton();
            this.bt_Add_Color = new Button();
            this.bt_Del_Color = new Button();
            this.bt_Save = new Button();
            this.radio_Origin = new RadioButton();
            this.radio_ColorCoded = new RadioButton();
            this.bt_Cancel = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label_R = new Label();
            this.label_G = new Label();
            this.label_B = new Label();
            this.nUD_Min1 = new NumericUpDown();
            this.nUD_Max1 = new NumericUpDown();
            this.nUD_Min2 = new NumericUpDown();
            this.nUD_Max2 = new NumericUpDown();
            this.nUD_Min3 = new NumericUpDown();
            this.nUD_Max3 = new NumericUpDown();
            this.lb_SimuImage = new PictureBox();
            this.Image_Update = new System.Windows.Forms.Timer(this.components);
            this.textBox_Name = new TextBox();
            this.label6 = new Label();
            this.groupBox1 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.label_RGB = new Label();
            this.label_HSL = new Label();
            this.pictureBox2 = new PictureBox();
            this.bt_C_Code = new Button();
            this.label_XY = new Label();
            this.label3 = new Label();
            this.nUD_Min_A = new NumericUpDown();
            this.nUD_Max_A = new NumericUpDown();
            ((ISupportInitialize)(this.nUD_Min1)).BeginInit();
            ((ISupportInitialize)(this.nUD_Max1)).BeginInit();
            ((ISupportInitialize)(this.nUD_Min2)).BeginInit();
            ((ISupportInitialize)(this.nUD_Max2)).BeginInit();
            ((ISupportInitialize)(this.nUD_Min3)).BeginInit();
            ((ISupportInitialize)(this.nUD_Max3)).BeginInit();
            ((ISupportInitialize)(this.lb_SimuImage)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((ISupportInitialize)(this.nUD_Min_A)).BeginInit();
            ((ISupportInitialize)(this.nUD_Max_A)).BeginInit();
            this.SuspendLayout();
            // 
            // list_Colors
            // 
            this.list_Colors.FormattingEnabled = true;
            this.list_Colors.Location = new Point(16, 465);
            this.list_Colors.Margin = new Padding(4);
            this.list_Colors.Name = "list_Colors";
            this.list_Colors.Size = new Size(169, 173);
            this.list_Colors.TabIndex = 1;
            this.list_Colors.SelectedIndexChanged += new EventHandler(this.list_Colors_SelectedIndexChanged);
            // 
            // radio_RGB
            // 
            this.radio_RGB.AutoSize = true;
            this.radio_RGB.Checked = true;
            this.radio_RGB.Location = new Point(77, 22);
            this.radio_RGB.Margin = new Padding(4);
            this.radio_RGB.Name = "radio_RGB";
            this.radio_RGB.Size = new Size(51, 17);
            this.radio_RGB.TabIndex = 2;
            this.radio_RGB.TabStop = true;
            this.radio_RGB.Text = "RGB ";
            this.radio_RGB.UseVisualStyleBackColor = true;
            this.radio_RGB.CheckedChanged += new EventHandler(this.radio_RGB_CheckedChanged);
            // 
            // radio_HSL
            // 
            this.radio_HSL.AutoSize = true;
            this.radio_HSL.Location = new Point(8, 23);
            this.radio_HSL.Margin = new Padding(4);
            this.radio_HSL.Name = "radio_HSL";
            this.radio_HSL.Size = new Size(46, 17);
            this.radio_HSL.TabIndex = 2;
            this.radio_HSL.TabStop = true;
            this.radio_HSL.Text = "HSL";
            this.radio_HSL.UseVisualStyleBackColor = true;
            this.radio_HSL.CheckedChanged += new EventHandler(this.radio_HSL_CheckedChanged);
            // 
            // bt_Add_Color
            // 
            this.bt_Add_Color.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.bt_Add_Color.Location = new Point(112, 434);
            this.bt_Add_Color.Margin = new Padding(4);
            this.bt_Add_Color.Name = "bt_Add_Color";
            this.bt_Add_Color.Size = new Size(75, 28);
            this.bt_Add_Color.TabIndex = 3;
            this.bt_Add_Color.Text = "Add";
            this.bt_Add_Color.UseVisualStyleBackColor = true;
            this.bt_Add_Color.Click += new EventHandler(this.bt_Add_Color_Click);
            // 
            // bt_Del_Color
            // 
            this.bt_Del_Color.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.bt_Del_Color.Location = new Point(13, 434);
            this.bt_Del_Color.Margin = new Padding(4);
            this.bt_Del_Color.Name = "bt_Del_Color";
            this.bt_Del_Color.Size = new Size(75, 28);
            this.bt_Del_Color.TabIndex = 3;
            this.bt_Del_Color.Text = "Delete";
            this.bt_Del_Color.UseVisualStyleBackColor = true;
            this.bt_Del_Color.Click += new EventHandler(this.bt_Del_Color_Click);
            // 
            // bt_Save
            // 
            this.bt_Save.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.bt_Save.Location = new Point(340, 606);
            this.bt_Save.Margin = new Padding(4);
            this.bt_Save.Name = "bt_Save";
            this.bt_Save.Size = new Size(91, 39);
            this.bt_Save.TabIndex = 3;
            this.bt_Save.Text = "Save";
            this.bt_Save.UseVisualStyleBackColor = true;
            this.bt_Save.Click += new EventHandler(this.bt_Save_Click);
            // 
            // radio_Origin
            // 
            this.radio_Origin.AutoSize = true;
            this.radio_Origin.Checked = true;
            this.radio_Origin.Location = new Point(135, 20);
            this.radio_Origin.Margin = new Padding(4);
            this.radio_Origin.Name = "radio_Origin";
            this.radio_Origin.Size = new Size(52, 17);
            this.radio_Origin.TabIndex = 2;
            this.radio_Origin.TabStop = true;
            this.radio_Origin.Text = "Origin";
            this.radio_Origin.UseVisualStyleBackColor = true;
            // 
            // radio_ColorCoded
            // 
            this.radio_ColorCoded.AutoSize = true;
            this.radio_ColorCoded.Location = new Point(20, 20);
            this.radio_ColorCoded.Margin = new Padding(4);
            this.radio_ColorCoded.Name = "radio_ColorCoded";
            this.radio_ColorCoded.Size = new Size(83, 17);
            this.radio_ColorCoded.TabIndex = 2;
            this.radio_ColorCoded.Text = "Color Coded";
            this.radio_ColorCoded.UseVisualStyleBackColor = true;
            this.radio_ColorCoded.CheckedChanged += new EventHandler(this.radio_ColorCoded_CheckedChanged);
            // 
            // bt_Cancel
            // 
            this.bt_Cancel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.bt_Cancel.Location = new Point(210, 606);
            this.bt_Cancel.Margin = new Padding(4);
            this.bt_Cancel.Name = "bt_Cancel";
            this.bt_Cancel.Size = new Size(91, 39);
            this.bt_Cancel.TabIndex = 3;
            this.bt_Cancel.Text = "Cancel";
            this.bt_Cancel.UseVisualStyleBackColor = true;
            this.bt_Cancel.Click += new EventHandler(this.bt_Cancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(264, 462);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(31, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Min ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(372, 462);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(30, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Max";
            // 
            // label_R
            // 
            this.label_R.AutoSize = true;
            this.label_R.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label_R.Location = new Point(229, 483);
            this.label_R.Margin = new Padding(4, 0, 4, 0);
            this.label_R.Name = "label_R";
            this.label_R.Size = new Size(19, 16);
            this.label_R.TabIndex = 4;
            this.label_R.Text = "R";
            // 
            // label_G
            // 
            this.label_G.AutoSize = true;
            this.label_G.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label_G.Location = new Point(228, 514);
            this.label_G.Margin = new Padding(4, 0, 4, 0);
            this.label_G.Name = "label_G";
            this.label_G.Size = new Size(19, 16);
            this.label_G.TabIndex = 4;
            this.label_G.Text = "G";
            // 
            // label_B
            // 
            this.label_B.AutoSize = true;
            this.label_B.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label_B.Location = new Point(229, 545);
            this.label_B.Margin = new Padding(4, 0, 4, 0);
            this.label_B.Name = "label_B";
            this.label_B.Size = new Size(18, 16);
            this.label_B.TabIndex = 4;
            this.label_B.Text = "B";
            // 
            // nUD_Min1
            // 
            this.nUD_Min1.Location = new Point(252, 481);
            this.nUD_Min1.Margin = new Padding(4);
            this.nUD_Min1.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Min1.Name = "nUD_Min1";
            this.nUD_Min1.Size = new Size(67, 20);
            this.nUD_Min1.TabIndex = 5;
            this.nUD_Min1.ValueChanged += new EventHandler(this.nUD_Min1_ValueChanged);
            // 
            // nUD_Max1
            // 
            this.nUD_Max1.Location = new Point(353, 481);
            this.nUD_Max1.Margin = new Padding(4);
            this.nUD_Max1.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Max1.Name = "nUD_Max1";
            this.nUD_Max1.Size = new Size(67, 20);
            this.nUD_Max1.TabIndex = 5;
            this.nUD_Max1.ValueChanged += new EventHandler(this.nUD_Max1_ValueChanged);
            // 
            // nUD_Min2
            // 
            this.nUD_Min2.Location = new Point(252, 511);
            this.nUD_Min2.Margin = new Padding(4);
            this.nUD_Min2.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Min2.Name = "nUD_Min2";
            this.nUD_Min2.Size = new Size(67, 20);
            this.nUD_Min2.TabIndex = 5;
            this.nUD_Min2.ValueChanged += new EventHandler(this.nUD_Min2_ValueChanged);
            // 
            // nUD_Max2
            // 
            this.nUD_Max2.Location = new Point(353, 511);
            this.nUD_Max2.Margin = new Padding(4);
            this.nUD_Max2.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Max2.Name = "nUD_Max2";
            this.nUD_Max2.Size = new Size(67, 20);
            this.nUD_Max2.TabIndex = 5;
            this.nUD_Max2.ValueChanged += new EventHandler(this.nUD_Max2_ValueChanged);
            // 
            // nUD_Min3
            // 
            this.nUD_Min3.Location = new Point(252, 542);
            this.nUD_Min3.Margin = new Padding(4);
            this.nUD_Min3.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Min3.Name = "nUD_Min3";
            this.nUD_Min3.Size = new Size(67, 20);
            this.nUD_Min3.TabIndex = 5;
            this.nUD_Min3.ValueChanged += new EventHandler(this.nUD_Min3_ValueChanged);
            // 
            // nUD_Max3
            // 
            this.nUD_Max3.Location = new Point(353, 542);
            this.nUD_Max3.Margin = new Padding(4);
            this.nUD_Max3.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Max3.Name = "nUD_Max3";
            this.nUD_Max3.Size = new Size(67, 20);
            this.nUD_Max3.TabIndex = 5;
            this.nUD_Max3.ValueChanged += new EventHandler(this.nUD_Max3_ValueChanged);
            // 
            // lb_SimuImage
            // 
            this.lb_SimuImage.BackgroundImageLayout = ImageLayout.Stretch;
            this.lb_SimuImage.Location = new Point(58, 182);
            this.lb_SimuImage.Margin = new Padding(4);
            this.lb_SimuImage.Name = "lb_SimuImage";
            this.lb_SimuImage.Size = new Size(320, 240);
            this.lb_SimuImage.TabIndex = 0;
            this.lb_SimuImage.TabStop = false;
            this.lb_SimuImage.Click += new EventHandler(this.pictureBox1_Click);
            this.lb_SimuImage.MouseClick += new MouseEventHandler(this.pictureBox1_MouseClick);
            this.lb_SimuImage.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // Image_Update
            // 
            this.Image_Update.Enabled = true;
            this.Image_Update.Tick += new EventHandler(this.Image_Update_Tick);
            // 
            // textBox_Name
            // 
            this.textBox_Name.Location = new Point(285, 430);
            this.textBox_Name.Margin = new Padding(4);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new Size(132, 20);
            this.textBox_Name.TabIndex = 7;
            this.textBox_Name.TextChanged += new EventHandler(this.textBox1_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new Point(225, 434);
            this.label6.Margin = new Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new Size(39, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Name";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radio_ColorCoded);
            this.groupBox1.Controls.Add(this.radio_Origin);
            this.groupBox1.Location = new Point(9, 57);
            this.groupBox1.Margin = new Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(4);
            this.groupBox1.Size = new Size(211, 50);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Image Type";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radio_HSL);
            this.groupBox2.Controls.Add(this.radio_RGB);
            this.groupBox2.Location = new Point(12, 7);
            this.groupBox2.Margin = new Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(4);
            this.groupBox2.Size = new Size(153, 50);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Color Space";
            // 
            // label_RGB
            // 
            this.label_RGB.AutoSize = true;
            this.label_RGB.Font = new Font("Times New Roman", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label_RGB.ForeColor = Color.Navy;
            this.label_RGB.Location = new Point(9, 111);
            this.label_RGB.Margin = new Padding(4, 0, 4, 0);
            this.label_RGB.Name = "label_RGB";
            this.label_RGB.Size = new Size(165, 15);
            this.label_RGB.TabIndex = 4;
            this.label_RGB.Text = "RGB -- R:100, G:100, B:100 ";
            // 
            // label_HSL
            // 
            this.label_HSL.AutoSize = true;
            this.label_HSL.Font = new Font("Times New Roman", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label_HSL.ForeColor = Color.Navy;
            this.label_HSL.Location = new Point(9, 132);
            this.label_HSL.Margin = new Padding(4, 0, 4, 0);
            this.label_HSL.Name = "label_HSL";
            this.label_HSL.Size = new Size(157, 15);
            this.label_HSL.TabIndex = 4;
            this.label_HSL.Text = "HSL -- H:100, S:100, L:100";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = Color.FromArgb(192, 192, 255);
            this.pictureBox2.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox2.Location = new Point(264, 7);
            this.pictureBox2.Margin = new Padding(4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(171, 158);
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.MouseMove += new MouseEventHandler(this.pictureBox2_MouseMove);
            // 
            // bt_C_Code
            // 
            this.bt_C_Code.Location = new Point(195, 11);
            this.bt_C_Code.Margin = new Padding(4);
            this.bt_C_Code.Name = "bt_C_Code";
            this.bt_C_Code.Size = new Size(53, 44);
            this.bt_C_Code.TabIndex = 11;
            this.bt_C_Code.Text = "C";
            this.bt_C_Code.UseVisualStyleBackColor = true;
            this.bt_C_Code.Click += new EventHandler(this.bt_C_Code_Click);
            // 
            // label_XY
            // 
            this.label_XY.AutoSize = true;
            this.label_XY.Font = new Font("Times New Roman", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label_XY.ForeColor = Color.Navy;
            this.label_XY.Location = new Point(9, 150);
            this.label_XY.Margin = new Padding(4, 0, 4, 0);
            this.label_XY.Name = "label_XY";
            this.label_XY.Size = new Size(84, 15);
            this.label_XY.TabIndex = 4;
            this.label_XY.Text = "(X:100,Y:100)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(197, 575);
            this.label3.Margin = new Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(41, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Area";
            // 
            // nUD_Min_A
            // 
            this.nUD_Min_A.Location = new Point(252, 573);
            this.nUD_Min_A.Margin = new Padding(4);
            this.nUD_Min_A.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Min_A.Name = "nUD_Min_A";
            this.nUD_Min_A.Size = new Size(67, 20);
            this.nUD_Min_A.TabIndex = 5;
            this.nUD_Min_A.ValueChanged += new EventHandler(this.nUD_Min3_ValueChanged);
            // 
            // nUD_Max_A
            // 
            this.nUD_Max_A.Location = new Point(353, 573);
            this.nUD_Max_A.Margin = new Padding(4);
            this.nUD_Max_A.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nUD_Max_A.Name = "nUD_Max_A";
            this.nUD_Max_A.Size = new Size(67, 20);
            this.nUD_Max_A.TabIndex = 5;
            this.nUD_Max_A.ValueChanged += new EventHandler(this.nUD_Max3_ValueChanged);
            // 
            // ColorDefinationForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(445, 653);
            this.Controls.Add(this.bt_C_Code);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBox_Name);
            this.Controls.Add(this.nUD_Max2);
            this.Controls.Add(this.nUD_Max_A);
            this.Controls.Add(this.nUD_Max3);
            this.Controls.Add(this.nUD_Min_A);
            this.Controls.Add(this.nUD_Min3);
            this.Controls.Add(this.nUD_Min2);
            this.Controls.Add(this.nUD_Max1);
            this.Controls.Add(this.nUD_Min1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_B);
            this.Controls.Add(this.label_G);
            this.Controls.Add(this.label_R);
            this.Controls.Add(this.label_XY);
            this.Controls.Add(this.label_HSL);
            this.Controls.Add(this.label_RGB);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bt_Del_Color);
            this.Controls.Add(this.bt_Cancel);
            this.Controls.Add(this.bt_Save);
            this.Controls.Add(this.bt_Add_Color);
            this.Controls.Add(this.list_Colors);
            this.Controls.Add(this.lb_SimuImage);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorDefinationForm";
            this.Text = "Color Defination";
            this.TopMost = true;
            this.Load += new EventHandler(this.ColorDefinationForm_Load);
            ((ISupportInitialize)(this.nUD_Min1)).EndInit();
            ((ISupportInitialize)(this.nUD_Max1)).EndInit();
            ((ISupportInitialize)(this.nUD_Min2)).EndInit();
            ((ISupportInitialize)(this.nUD_Max2)).EndInit();
            ((ISupportInitialize)(this.nUD_Min3)).EndInit();
            ((ISupportInitialize)(this.nUD_Max3)).EndInit();
            ((ISupportInitialize)(this.lb_SimuImage)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            ((ISupportInitialize)(this.nUD_Min_A)).EndInit();
            ((ISupportInitialize)(this.nUD_Max_A)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
