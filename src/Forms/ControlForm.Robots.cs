/*
 * Drives the control form's robot panel: it paints the sensor bars, opens a help document, swaps
 * the map background, chooses which of the four robots (virtual or real, blue or red) is being
 * driven, switches the map panel tabs, asks for a camera bitmap capture, and stops the robot when
 * a key is released. Most handlers read or change the shared allEntities.SelectedRobot, and
 * several check GameInfo state. The robot button handlers call SelectRobot first and then
 * UpdateRobotButtons, which ends by calling UpdateMapBKImage, so the button images and the map
 * always reflect the new selection.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Robotics.Simulation.Engine;

using CS.Device;
using ZALVETIA.Rescue.Lib;
using ZALVETIA.Rescue.Properties;
using Base = CS.Base;

namespace ZALVETIA.Rescue
{
    public partial class ControlForm : Form
    {
        /// <summary>
        /// Draws one horizontal bar with a number for each enabled progress-bar entry in sensorCC,
        /// scaled between the entry's Min and Max. The font is created only after the empty-list
        /// check, so an early return leaves nothing to dispose.
        /// </summary>
        private void pB_Sensors_Paint(object sender, PaintEventArgs e)
        {
            if (sensorCC.Count <= 0)
                return;
            System.Drawing.Font text_font = new System.Drawing.Font("Arial Black", 9, FontStyle.Bold);
            System.Drawing.Brush text_brush = Brushes.White;
            for (int i = 0; i < sensorCC.Count; i++) {
                SensorDrawingInfo sdi = sensorCC[i];
                if (!sdi.Enable)
                    continue;
                Size barSize = new Size(46, 7);
                if (sdi.DrawType == SensorDrawingType.ProgressBar) {
                    {
                        int iPB = sdi.Value;
                        // When a team has quit and the selected robot is one of that team's two
                        // robots, the bar and its number both show zero.
                        if (GameInfo.BlueTeam.bQuit && (allEntities.SelectedRobot == allEntities.Real_Blue || allEntities.SelectedRobot == allEntities.Virtual_Blue))
                            iPB = 0;
                        if (GameInfo.RedTeam.bQuit &&  (allEntities.SelectedRobot == allEntities.Virtual_Red || allEntities.SelectedRobot == allEntities.Real_Red))
                            iPB = 0;
                        e.Graphics.FillRectangle(Brushes.Gray, new Rectangle(sdi.BarPos, barSize));
                        // Example: Min 0, Max 100, value 25 gives 0.25, so the fill is (int)(46 *
                        // 0.25) = 11 pixels wide; values outside the range are clamped to 0 or 1.
                        float fPercent = (float)(iPB - sdi.Min) / (float)(sdi.Max - sdi.Min);
                        fPercent = fPercent < 0 ? 0 : fPercent;
                        fPercent = fPercent > 1 ? 1: fPercent;
                        if (sdi.bSteadyColor)
                            using (SolidBrush b = new SolidBrush(sdi.FillColor)) e.Graphics.FillRectangle(b, new Rectangle(sdi.BarPos, new Size((int)(barSize.Width * fPercent), barSize.Height)));
                        else {
                            // The colour fades toward black as the bar empties: FillColor (200,
                            // 100, 0) at 0.25 becomes (50, 25, 0).
                            Color c = Color.FromArgb((int)(sdi.FillColor.R * fPercent), (int)(sdi.FillColor.G * fPercent), (int)(sdi.FillColor.B * fPercent));
                            using (SolidBrush b = new SolidBrush(c)) e.Graphics.FillRectangle(b, new Rectangle(sdi.BarPos, new Size((int)(barSize.Width * fPercent), barSize.Height)));
                        }
                                
                        // The division only changes the printed number, because the bar was
                        // already drawn. For example, 2500 is shown as 25.
                        if (sensorCC[i].Max > 1000)
                            iPB /= 100;
                        // The text moves left by 4 pixels per digit. A two-digit value starts 52
                        // pixels right of the bar and 5 pixels above it.
                        e.Graphics.DrawString(iPB.ToString(), text_font, text_brush, sdi.BarPos + new Size(60 - (iPB.ToString().Length * 4), -5));
                    }
                }
            }
            text_font.Dispose();
        }
        #region mini game
        /// <summary>
        /// Tries the PDF help file first and falls back to the CHM file only when the PDF does not
        /// exist. Either file opens only if its extension has a default application. Any exception
        /// is reported in a message box instead of being thrown.
        /// </summary>
        private void bt_Help_Click(object sender, EventArgs e)
        {
            try
            {
                // Get receives two candidate names, the second with a CN suffix, both built from
                // the current platform's AppID; CSF.GetFullFile then resolves the chosen name
                // inside the Help folder.
                string strHelpFile = Base.Doc.GP_SYS.Get("Rescue\\RSC_" + Base.Doc.RscSYS.curPltfm.AppID + ".pdf", "Rescue\\RSC_" + Base.Doc.RscSYS.curPltfm.AppID + "CN.pdf");
                strHelpFile = Base.Doc.CSF.GetFullFile(strHelpFile, Base.Doc.CSFolder.Help);
                if (File.Exists(strHelpFile))
                {
                    if (!FileAssociation.IsAssociated(".pdf"))
                    {
                        Base.Doc.GP_SYS.Show("Please set a default application for opening \".pdf\" file.", "请设置打开\"*.pdf\"文件的默认应用 .");
                        return;
                    }
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo = FileAssociation.OpenWith(strHelpFile);
                    p.Start();
                }
                else //not exist, show chm help
                {
                    strHelpFile = Base.Doc.GP_SYS.Get("Rescue\\RSC_" + Base.Doc.RscSYS.curPltfm.AppID + ".chm", "Rescue\\RSC_" + Base.Doc.RscSYS.curPltfm.AppID + "CN.chm");
                    strHelpFile = Base.Doc.CSF.GetFullFile(strHelpFile, Base.Doc.CSFolder.Help);
                    if (File.Exists(strHelpFile))
                    {
                        if (!FileAssociation.IsAssociated(".chm"))
                        {
                            Base.Doc.GP_SYS.Show("Please set a default application for opening \".chm\" file.", "请设置打开\"*.pdf\"文件的默认应用 .");
                            return;
                        }
                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        p.StartInfo = FileAssociation.OpenWith(strHelpFile);
                        p.Start();
                    }
                    else
                        Base.Doc.GP_SYS.Show("Help file is not exist!", "帮助文件不存在");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// The setter puts the new bitmap on the map picture box first and then disposes whatever
        /// image was there before. Because of this order, the control is never left showing a
        /// disposed image.
        /// </summary>
        public Bitmap CameraImage 
        { 
            get { return _cameraImage; }
            set 
            {
                _cameraImage = value;
                Image FadeImage = PB_FieldMap.BackgroundImage;
                PB_FieldMap.BackgroundImage = value;
                if (FadeImage != null) 
                { 
                    FadeImage.Dispose(); 
                }
            }
        }
        #region emable/disable teams

        /// <summary>
        /// Returns false without connecting if the robot is null, the dialog is not confirmed with
        /// OK, or Connect fails with the port and ID chosen in the dialog. The dialog is disposed
        /// on every path.
        /// </summary>
        private bool ConectRealRobot(ref WheelBot_Real robot)
        {
            if (robot == null) return false;
		    using (AddRealRobotForm dlg = new AddRealRobotForm(robot.nickname, robot.MyID))
            {
                if (dlg.ShowDialog() != DialogResult.OK) return false;
                if (!robot.Connect(dlg.PortPara, dlg.RobotID)) return false;
            }
		    return true;
        }
        /// <summary>
        /// Assumes the entity is a WheelBot_Real. SelectRobot discards the value returned by Close.
        /// </summary>
        private int DisConectRealRobot(VisualEntity robot)
        {
            return ((WheelBot_Real)robot).Close();
        }
        /// <summary>
        /// The real-robot buttons are enabled only when at least one USB COM port is found. The
        /// SELECTED image is applied after the base images so it overrides them, and at most one
        /// button matches the selection.
        /// </summary>
        private void UpdateRobotButtons()
        {
            int nSerialX = ComPortInfo.GetUSBComPort().Count;
            PB_VirtualBlue.BackgroundImage = Resources.Rob_Blue_Virtual_NORMAL;
            PB_VirtualRed.BackgroundImage = Resources.ROb_Red_Virtual_NORMAL;
            if (nSerialX > 0)
            {
                PB_RealBlue.BackgroundImage = Resources.Rob_Blue_Real_NORMAL;
                PB_RealRed.BackgroundImage = Resources.Rob_Red_Real_NORMAL;
                PB_RealBlue.Enabled = true; PB_RealRed.Enabled = true;
            }
            else
            {
                PB_RealBlue.BackgroundImage = Resources.Rob_Blue_Real_DISABLE;
                PB_RealRed.BackgroundImage = Resources.Rob_Red_Real_DISABLE;
                PB_RealBlue.Enabled = false; PB_RealRed.Enabled = false;
            }
          
            if (allEntities.SelectedRobot == allEntities.Virtual_Blue)
                PB_VirtualBlue.BackgroundImage = Resources.Rob_Blue_Virtual_SELECTED;
            if (allEntities.SelectedRobot == allEntities.Real_Blue)
                PB_RealBlue.BackgroundImage = Resources.Rob_Blue_Real_SELECTED;
            if (allEntities.SelectedRobot == allEntities.Virtual_Red)
                PB_VirtualRed.BackgroundImage = Resources.Rob_Red_Virtual_SELECTED;
            if (allEntities.SelectedRobot == allEntities.Real_Red)
                PB_RealRed.BackgroundImage = Resources.RobRed_Real_SELECTED;
            
            UpdateMapBKImage();
        }
        /// <summary>
        /// The new selection is stored before the old one is examined. A previously selected real
        /// robot is disconnected, except during a CoSpace game in World1, Pause or World2, when it
        /// stays connected.
        /// </summary>
        private void SelectRobot(VisualEntity robot)
        {
            VisualEntity loser = allEntities.SelectedRobot;
            allEntities.SelectedRobot = robot;
            if (loser == allEntities.Real_Blue || loser == allEntities.Real_Red)
            {
                if (GameInfo.bCoSpaceGame && GameInfo.game_state == GameState.World1)
                    return ;
                if (GameInfo.bCoSpaceGame && GameInfo.game_state == GameState.Pause)
                    return;
                if (GameInfo.bCoSpaceGame && GameInfo.game_state == GameState.World2)
                    return;
                DisConectRealRobot(loser);
            }
        }
        /// <summary>
        /// Clicking the robot that is already selected does nothing, so the buttons are not
        /// refreshed and no disconnect happens.
        /// </summary>
        private void PB_VirtualBlue_Click(object sender, EventArgs e)
        {
            if (allEntities.SelectedRobot == allEntities.Virtual_Blue)
                return;
            SelectRobot(allEntities.Virtual_Blue);
            UpdateRobotButtons();
        }
        private void PB_VirtualRed_Click(object sender, EventArgs e)
        {
            if (allEntities.SelectedRobot == allEntities.Virtual_Red)
                return;
            SelectRobot(allEntities.Virtual_Red);
            UpdateRobotButtons();
        }
        private void PB_RealBlue_Click(object sender, EventArgs e)
        {
            if (allEntities.SelectedRobot == allEntities.Real_Blue)
                return;
            // The connect dialog appears only for an unconnected robot. If connecting fails, the
            // selection is unchanged but the buttons are still refreshed.
            if (!allEntities.Real_Blue.bConnected)
            {
                if (ConectRealRobot(ref allEntities.Real_Blue))
                    SelectRobot(allEntities.Real_Blue);
            }
            else
                SelectRobot(allEntities.Real_Blue);
            UpdateRobotButtons();
        }
        private void PB_RealRed_Click(object sender, EventArgs e)
        {
            if (allEntities.SelectedRobot == allEntities.Real_Red)
                return;
            if (!allEntities.Real_Red.bConnected)
            {
                if (ConectRealRobot(ref allEntities.Real_Red))
                    SelectRobot(allEntities.Real_Red);
            }
            else
            {
                SelectRobot(allEntities.Real_Red);
            }
            UpdateRobotButtons();
        }
        /// <summary>
        /// The ID is shown only for a connected robot.
        /// </summary>
        private void PB_RealBlue_DoubleClick(object sender, EventArgs e)
        {
            if(allEntities.Real_Blue.bConnected)
                MessageBox.Show(allEntities.Real_Blue.GetID ());
        }
        private void PB_RealRed_DoubleClick(object sender, EventArgs e)
        {
            if (allEntities.Real_Red.bConnected)
                MessageBox.Show(allEntities.Real_Red.GetID() );
        }



        #endregion
        #region Maps / Camera / Map Edit
        /// <summary>
        /// Rendering Map Screen
        /// </summary>
        private void label_Map_Map_Click(object sender, EventArgs e)
        {
             // Leaving camera mode redraws the map background and highlights only the Map tab.
             bShowCSRCamera = false;
            UpdateMapBKImage();
            UpdateLable(lable_Map_Map, true);
            UpdateLable(lable_Map_Camera, false);
            UpdateLable(lable_Map_Edit, false);
            label_MapPanel.Text = "Map";
        }
        /// <summary>
        /// Rendering Camera Screen
        /// </summary>
        private void label_Map_Camera_Click(object sender, EventArgs e)
        {
            // Only the flag changes here. The camera image itself arrives later through
            // CameraImage.
            UpdateLable(lable_Map_Map, false);
            UpdateLable(lable_Map_Camera, true);
            UpdateLable(lable_Map_Edit, false);
            label_MapPanel.Text = "Camera";
            bShowCSRCamera = true;
        }

        /// <summary>
        /// color def form.
        /// </summary>
        private void label_Map_Edit_Click(object sender, EventArgs e)
        {
            // Both virtual robots have their AI unloaded before any check, even when no editor
            // opens.
            allEntities.Virtual_Blue.UnLoadAI();
            allEntities.Virtual_Red.UnLoadAI();
            

            // The Map tab is highlighted rather than Edit, because the editor opens in its own
            // window.
            UpdateLable(lable_Map_Map, true);
            UpdateLable(lable_Map_Camera, false);
            UpdateLable(lable_Map_Edit, false);
            label_MapPanel.Text = "Map";
            bShowCSRCamera = false;

            if (allEntities.SelectedRobot == allEntities.Virtual_Blue || allEntities.SelectedRobot == allEntities.Virtual_Red)
            {
                // Any existing editor is closed first, so at most one colour editor is open at a
                // time.
                if (ColorDef_Form != null)
                {
                    ColorDef_Form.Close();
                    ColorDef_Form = null;
                }
                // The cast relies on the selected virtual robot being a
                // DIY_WheelWithArm_RobotEntity.
                ColorDef_Form = new ColorDefinationForm((DIY_WheelWithArm_RobotEntity)allEntities.SelectedRobot);
                ColorDef_Form.Show();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Color editor for virtual robot.\r\n\r\nPlease select a VIRTUAL ROBOT firstly.");
            }
        }
        #endregion

        private void pictureBox2_Click(object sender, EventArgs e)
        {

        }

        private void panel_Sensors_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The exact type comparison excludes subclasses. The handler only sets a target file in
        /// the Temp folder and raises bSaveBMPData; the capture happens wherever that flag is read.
        /// </summary>
        private void label_CaptureBMP_Click(object sender, EventArgs e)
        {
            if (allEntities.SelectedRobot == null) return;
            if(allEntities.SelectedRobot.GetType() == typeof(DIY_WheelWithArm_RobotEntity))
            {
                ((DIY_WheelWithArm_RobotEntity)allEntities.SelectedRobot).BMPDataFile = Base.Doc.CSF.Get(Base.Doc.CSFolder.Temp) + "CSR_BMP.dat";
                ((DIY_WheelWithArm_RobotEntity)allEntities.SelectedRobot).bSaveBMPData = true;
            }
        }

        /// <summary>
        /// Releasing any key stops the selected robot, except on the iCOOL platform during World1
        /// or World2.
        /// </summary>
        private void ControlForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (PlatformSlectionForm.bICOOL && (GameInfo.game_state == GameState.World1 || GameInfo.game_state == GameState.World2)) return;
            if (allEntities.SelectedRobot == null) return;
            // Entities whose runtime type matches Virtual_Blue are stopped as
            // DIY_WheelRobot_Entity; every other selection is cast to WheelBot_Real.
            if (allEntities.SelectedRobot.GetType() == allEntities.Virtual_Blue.GetType())
                ((DIY_WheelRobot_Entity)allEntities.SelectedRobot).SetSpeed(0, 0);
            else ((WheelBot_Real)allEntities.SelectedRobot).SetSpeed(0 ,0);
        }

        /// <summary>
        /// Releases the designer's component container only when called from Dispose, and then lets
        /// the base Form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
