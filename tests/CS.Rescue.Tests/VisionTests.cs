/*
 * Tests the blue robot's camera picture and colour classification on the RC_Optimized platform.
 * Each test gets a new window, with the robot standing below field B's left deposit box. Camera
 * turns the front camera on and waits 300 ms for the frame thread to render. Ranges in
 * robot.colors take effect only after InitLookupTable. Dispose deletes the saved ranges file,
 * because a new window reads it back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CS.Base.Doc;
using Xunit;
using ZALVETIA.Rescue;
using ZALVETIA.Rescue.Lib;
using Range = ZALVETIA.Rescue.Lib.DIY_WheelWithArm_RobotEntity.ColorRange;

namespace CS.Rescue.Tests
{
    public class VisionTests : IDisposable
    {
        /// <summary>
        /// Expected pixels of the deposit box and of the floor in the camera picture.
        /// </summary>
        static readonly Color Orange = Color.FromArgb(255, 128, 0), Floor = Color.FromArgb(235, 235, 235);
        /// <summary>
        /// Field initialisers run before the constructor body, so the window exists when the robot
        /// is looked up.
        /// </summary>
        readonly ControlForm form = Sim.Start(RscSYS.RSCAppID.RC_Optimized);
        readonly DIY_WheelWithArm_RobotEntity robot;

        /// <summary>The robot stands below field B's left deposit box, which fills the top of its camera picture.</summary>
        public VisionTests()
        {
            robot = Sim.Robot(form, RobotID.Blue1);
            Sim.Place(robot, Sim.Field(form, 2), 0.96f, -0.32f);
        }

        public void Dispose()
        {
            form.Dispose();
            // Removes what SaveColorRanges wrote, so the next window starts without saved ranges.
            File.Delete(CSF.Get(CSFolder.RSC_Binary) + "ColorRanges_Virtual_Blue.txt");
        }

        Bitmap Camera()
        {
            robot.bShowFrontCam = true;
            Sim.Frames(300);
            // The robot's current bitmap object, not a copy.
            return (Bitmap)robot.FrontCamBMP;
        }

        [Fact]
        public void RGB2HSIGivesHueSaturationAndLightnessOf255()
        {
            int h = 0, s = 0, l = 0;
            // Each tuple is R, G, B followed by the expected hue, saturation and lightness on a
            // 0-255 scale. Green's hue is 85 and blue's 170, a third and two thirds of 255.
            // Orange's 30 degrees gives 21. Grey has saturation 0, and lightness is the mean of
            // max and min, e.g. (255 + 0) / 2 rounds to 128.
            foreach (var c in new[] { (255, 0, 0, 0, 255, 128), (0, 255, 0, 85, 255, 128), (0, 0, 255, 170, 255, 128), (255, 128, 0, 21, 255, 128), (128, 128, 128, 0, 0, 128), (255, 255, 255, 0, 0, 255) })
            {
                robot.RGB2HSI(c.Item1, c.Item2, c.Item3, ref h, ref s, ref l);
                Assert.Equal((c.Item4, c.Item5, c.Item6), (h, s, l));
            }
        }

        [Fact]
        public void CameraShowsTheFloorAndColourCodesItsRangesInRGBAndHSL()
        {
            Bitmap original = Camera();
            Assert.Equal(new Size(320, 240), original.Size);
            // Row 60 lies in the box at the top of the picture, row 235 on the floor.
            Assert.Equal(Orange.ToArgb(), original.GetPixel(160, 60).ToArgb());
            Assert.Equal(Floor.ToArgb(), original.GetPixel(160, 235).ToArgb());

            // The RGB range 230-255, 100-150, 0-40 contains orange (255, 128, 0). The coded
            // picture paints it at the range midpoints, (242, 125, 20), while the unmatched floor
            // keeps its colour.
            robot.colors.Add(new Range("orange", 230, 255, 100, 150, 0, 40));
            robot.InitLookupTable();
            robot.bColorCodedImage = true;
            Bitmap coded = Camera();
            Assert.Equal(Color.FromArgb(242, 125, 20).ToArgb(), coded.GetPixel(160, 60).ToArgb());
            Assert.Equal(Floor.ToArgb(), coded.GetPixel(160, 235).ToArgb());

            // In HSL, orange has hue 21, saturation 255 and lightness 128. That fits hue 10-30, so
            // it is recoloured, but not hue 150-190, so it is left as is.
            robot.bRGBColorSpace = false;
            robot.colors[0] = new Range("orange", 10, 30, 200, 255, 100, 160);
            robot.InitLookupTable();
            Assert.NotEqual(Orange.ToArgb(), Camera().GetPixel(160, 60).ToArgb());
            robot.colors[0] = new Range("blue", 150, 190, 200, 255, 100, 160);
            robot.InitLookupTable();
            Assert.Equal(Orange.ToArgb(), Camera().GetPixel(160, 60).ToArgb());
            Assert.True(robot.LoadAI(Sim.AI("BlueAI.dll")));
            // With the AI camera on and frames rendered, one AI run reports 16 inputs.
            robot.bAICam = true;
            Sim.Frames(300);
            robot.ExeAI(100, 0, 1);
            Assert.Contains("inputs=16", robot.GetDebugInfo());
        }

        [Fact]
        public void SavedRangesAreReadBackByANewRobot()
        {
            robot.bRGBColorSpace = false;
            robot.colors.Add(new Range("red", 0, 10, 200, 255, 90, 160) { AMin = 9, AMax = 76 });
            // Writes the colour space and ranges, including AMin and AMax. The robot of a new
            // window reads them back.
            robot.SaveColorRanges();
            form.Dispose();
            ControlForm again = Sim.Start(RscSYS.RSCAppID.RC_Optimized);
            Sim.Frames(100);
            DIY_WheelWithArm_RobotEntity read = Sim.Robot(again, RobotID.Blue1);
            Assert.False(read.bRGBColorSpace);
            Range r = Assert.Single(read.colors);
            Assert.Equal(("red", 0, 10, 200, 255, 90, 160, 9, 76), (r.Name, r.Min1, r.Max1, r.Min2, r.Max2, r.Min3, r.Max3, r.AMin, r.AMax));
            again.Dispose();
        }

        [Fact]
        public void CaptureWritesTheNextCameraPicturesData()
        {
            // Deleted first, so the read below can only see data from this capture.
            string file = CSF.Get(CSFolder.Temp) + "CSR_BMP.dat";
            File.Delete(file);
            Sim.Click(form, "label_CaptureBMP_Click");
            Sim.Frames(300);
            byte[] data = File.ReadAllBytes(file);
            // 320 x 240 pixels of 3 bytes each, row by row. Pixel (160, 60) starts at (60 * 320 +
            // 160) * 3 = 58080 and holds orange in R, G, B order; the flag is cleared after one
            // capture.
            Assert.Equal(320 * 240 * 3, data.Length);
            int top = (60 * 320 + 160) * 3;
            Assert.Equal(new byte[] { 255, 128, 0 }, new[] { data[top], data[top + 1], data[top + 2] });
            Assert.False(robot.bSaveBMPData);
        }

        [Fact]
        public void ColourEditorEditsRangesAndWritesColorH()
        {
            // Opening the editor turns the camera on. Its radio buttons switch the robot's colour
            // space directly.
            Sim.Click(form, "label_Map_Edit_Click");
            var editor = (ColorDefinationForm)Sim.Get(form, "ColorDef_Form");
            Assert.True(robot.bShowFrontCam);
            Sim.Find<RadioButton>(editor, "radio_HSL").Checked = true;
            Assert.False(robot.bRGBColorSpace);
            Sim.Find<RadioButton>(editor, "radio_RGB").Checked = true;
            NumericUpDown minArea = Sim.Find<NumericUpDown>(editor, "nUD_Min_A");
            // Setting the minimum area to 255 and stepping it up leaves the maximum at 255.
            minArea.Value = 255;
            minArea.UpButton();
            Assert.Equal(255, Sim.Find<NumericUpDown>(editor, "nUD_Max_A").Value);
            ListBox list = Sim.Find<ListBox>(editor, "list_Colors");
            foreach (string name in new[] { "red", "cyan" })
            {
                // Each added colour is selected and edited in place; the edits go straight into
                // robot.colors.
                Sim.Call(editor, "bt_Add_Color_Click", null, EventArgs.Empty);
                list.SelectedIndex = list.Items.Count - 1;
                Sim.Find<TextBox>(editor, "textBox_Name").Text = name;
                Sim.Find<NumericUpDown>(editor, "nUD_Max1").Value = name == "red" ? 255 : 40;
                Sim.Find<NumericUpDown>(editor, "nUD_Min3").Value = name == "red" ? 0 : 200;
            }
            Assert.Equal(new[] { "red", "cyan" }, robot.colors.ConvertAll(c => c.Name));
            Sim.Find<RadioButton>(editor, "radio_ColorCoded").Checked = true;
            Assert.True(robot.bColorCodedImage);

            string file = Path.Combine(Path.GetTempPath(), "Color.h");
            File.Delete(file);
            Sim.AnswerFile("Save", file);
            // The save dialog is queued first. max_color counts the two ranges, and their rows
            // follow the fields shown.
            Sim.Call(editor, "bt_C_Code_Click", null, EventArgs.Empty);
            string code = File.ReadAllText(file);
            Assert.Contains("#define RGB_COLOR", code);
            Assert.Contains("    {0,255,0,0,0,0,0,0},\r\n    {0,40,0,0,200,200,0,0},\r\n};", code);
            Assert.Contains("int max_color = 2;", code);

            list.SelectedIndex = 0;
            Sim.Call(editor, "bt_Del_Color_Click", null, EventArgs.Empty);
            Assert.Equal("cyan", Assert.Single(robot.colors).Name);
            editor.Close();

            Sim.Click(form, "label_Map_Edit_Click");
            editor = (ColorDefinationForm)Sim.Get(form, "ColorDef_Form");
            Sim.Call(editor, "bt_Add_Color_Click", null, EventArgs.Empty);
            Sim.AnswerMessage("Yes");
            // Cancel, confirmed, undoes the added colour. Only cyan remains, and the list shows
            // that same object.
            Sim.Call(editor, "bt_Cancel_Click", null, EventArgs.Empty);
            Assert.Equal("cyan", Assert.Single(robot.colors).Name);
            Assert.Same(robot.colors[0], Assert.Single(Sim.Find<ListBox>(editor, "list_Colors").Items));
            editor.Close();

            // With a real robot selected, opening the editor refuses with a message instead of
            // showing it.
            Sim.Set(Sim.Get(form, "allEntities"), "SelectedRobot", null);
            form.GetType().GetField("allEntities", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(form, SelectReal(form));
            string said = null;
            Sim.AnswerMessage("OK", m => said = m);
            Sim.Click(form, "label_Map_Edit_Click");
            Assert.Contains("select a VIRTUAL ROBOT", said);
        }

        static AllEntities SelectReal(ControlForm form)
        {
            var e = (AllEntities)Sim.Get(form, "allEntities");
            e.SelectedRobot = e.Real_Blue;
            return e;
        }
    }
}
