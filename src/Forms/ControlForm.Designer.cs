namespace ZALVETIA.Rescue
{
    public partial class ControlForm
    {
        /// <summary>Where an object belongs: field A, field B, or kept back to be placed later.</summary>
        public enum FieldID
        {
            Backup = 0,
            Real = 1,
            Virtual = 2
        }

        /// <summary>A line of the score board and the team it is about.</summary>
        public class SBInfoItem
        {
            public RobotID robID;
            public string ShowInfo;

            public SBInfoItem(RobotID id, string info)
            {
                robID = id;
                ShowInfo = info;
            }
        }

        private GameControllers game_controlers = new GameControllers();
        private int[] Command_Count = new int[2];
        private int gemIdxBlack = 0, gemIdxGreen = 0, gemIdxRed = 0;
        private static int DevThreadCount = 0;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MyUpdate = new System.Windows.Forms.Timer(this.components);
            this.PosHis = new System.Windows.Forms.Timer(this.components);
            this.panel_Game = new System.Windows.Forms.Panel();
            this.lb_CompetitionPanel = new System.Windows.Forms.Label();
            this.lb_PracricePanel = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lb_GameVirtual = new System.Windows.Forms.Label();
            this.lb_GameCoSpace = new System.Windows.Forms.Label();
            this.lb_GamePenalty = new System.Windows.Forms.Label();
            this.picJoystickA = new System.Windows.Forms.PictureBox();
            this.pB_GamePlay = new System.Windows.Forms.PictureBox();
            this.pB_GamePause = new System.Windows.Forms.PictureBox();
            this.pB_GameStop = new System.Windows.Forms.PictureBox();
            this.pB_AI = new System.Windows.Forms.PictureBox();
            this.pB_AIDebug = new System.Windows.Forms.PictureBox();
            this.pB_GameReset = new System.Windows.Forms.PictureBox();
            this.panel_RobotWorld = new System.Windows.Forms.Panel();
            this.PB_VirtualBlue = new System.Windows.Forms.PictureBox();
            this.PB_RealBlue = new System.Windows.Forms.PictureBox();
            this.PB_VirtualRed = new System.Windows.Forms.PictureBox();
            this.PB_RealRed = new System.Windows.Forms.PictureBox();
            this.label10 = new System.Windows.Forms.Label();
            this.lb_Blue_Load = new System.Windows.Forms.Label();
            this.lb_Red_Load = new System.Windows.Forms.Label();
            this.lb_Blue_Relocate = new System.Windows.Forms.Label();
            this.lb_Red_Relocate = new System.Windows.Forms.Label();
            this.lb_Blue_Quit = new System.Windows.Forms.Label();
            this.lb_Red_Quit = new System.Windows.Forms.Label();
            this.lb_WorldA = new System.Windows.Forms.Label();
            this.lb_WorldB = new System.Windows.Forms.Label();
            this.panel_Map = new System.Windows.Forms.Panel();
            this.pB_MapCtl = new System.Windows.Forms.PictureBox();
            this.label_MapPanel = new System.Windows.Forms.Label();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.lable_Map_Map = new System.Windows.Forms.Label();
            this.lable_Map_Camera = new System.Windows.Forms.Label();
            this.lable_Map_Edit = new System.Windows.Forms.Label();
            this.lable_CaptureBMP = new System.Windows.Forms.Label();
            this.PB_FieldMap = new System.Windows.Forms.PictureBox();
            this.panel_Sensors = new System.Windows.Forms.Panel();
            this.pB_SensorsCtl = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pB_Sensors = new System.Windows.Forms.PictureBox();
            this.panel_Game.SuspendLayout();
            this.panel_RobotWorld.SuspendLayout();
            this.panel_Map.SuspendLayout();
            this.panel_Sensors.SuspendLayout();
            this.SuspendLayout();
            // 
            // MyUpdate
            // 
            this.MyUpdate.Interval = 50;
            this.MyUpdate.Tick += new System.EventHandler(this.MyUpdate_Tick);
            // 
            // PosHis
            // 
            this.PosHis.Enabled = true;
            this.PosHis.Interval = 2000;
            this.PosHis.Tick += new System.EventHandler(this.PosHis_Tick);
            // 
            // panel_Game
            // 
            this.panel_Game.Controls.Add(this.lb_CompetitionPanel);
            this.panel_Game.Controls.Add(this.lb_PracricePanel);
            this.panel_Game.Controls.Add(this.pictureBox2);
            this.panel_Game.Controls.Add(this.lb_GameVirtual);
            this.panel_Game.Controls.Add(this.lb_GameCoSpace);
            this.panel_Game.Controls.Add(this.lb_GamePenalty);
            this.panel_Game.Controls.Add(this.picJoystickA);
            this.panel_Game.Controls.Add(this.pB_GamePlay);
            this.panel_Game.Controls.Add(this.pB_GamePause);
            this.panel_Game.Controls.Add(this.pB_GameStop);
            this.panel_Game.Controls.Add(this.pB_AI);
            this.panel_Game.Controls.Add(this.pB_AIDebug);
            this.panel_Game.Controls.Add(this.pB_GameReset);
            this.panel_Game.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.panel_Game.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel_Game.Location = new System.Drawing.Point(0, 0);
            this.panel_Game.Size = new System.Drawing.Size(211, 130);
            this.panel_Game.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.Rescue_UI_ControlBGA;
            this.panel_Game.Name = "panel_Game";
            // 
            // lb_CompetitionPanel
            // 
            this.lb_CompetitionPanel.BackColor = System.Drawing.Color.Transparent;
            this.lb_CompetitionPanel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_CompetitionPanel.ForeColor = System.Drawing.Color.White;
            this.lb_CompetitionPanel.Location = new System.Drawing.Point(0, 0);
            this.lb_CompetitionPanel.Size = new System.Drawing.Size(105, 20);
            this.lb_CompetitionPanel.Text = "Competition";
            this.lb_CompetitionPanel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_CompetitionPanel.Click += new System.EventHandler(this.lb_CompetitionPanel_Click);
            this.lb_CompetitionPanel.BackColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.lb_CompetitionPanel.Name = "lb_CompetitionPanel";
            // 
            // lb_PracricePanel
            // 
            this.lb_PracricePanel.BackColor = System.Drawing.Color.Transparent;
            this.lb_PracricePanel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_PracricePanel.ForeColor = System.Drawing.Color.White;
            this.lb_PracricePanel.Location = new System.Drawing.Point(106, 0);
            this.lb_PracricePanel.Size = new System.Drawing.Size(105, 20);
            this.lb_PracricePanel.Text = "Practice";
            this.lb_PracricePanel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_PracricePanel.Click += new System.EventHandler(this.lb_PracricePanel_Click);
            this.lb_PracricePanel.BackColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.lb_PracricePanel.Name = "lb_PracricePanel";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox2.Location = new System.Drawing.Point(5, 24);
            this.pictureBox2.Size = new System.Drawing.Size(110, 16);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox2.Name = "pictureBox2";
            // 
            // lb_GameVirtual
            // 
            this.lb_GameVirtual.BackColor = System.Drawing.Color.Transparent;
            this.lb_GameVirtual.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_GameVirtual.ForeColor = System.Drawing.Color.White;
            this.lb_GameVirtual.Location = new System.Drawing.Point(5, 48);
            this.lb_GameVirtual.Size = new System.Drawing.Size(60, 20);
            this.lb_GameVirtual.Text = "Virtual";
            this.lb_GameVirtual.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_GameVirtual.Click += new System.EventHandler(this.lb_GameVirtual_Click);
            this.lb_GameVirtual.Name = "lb_GameVirtual";
            // 
            // lb_GameCoSpace
            // 
            this.lb_GameCoSpace.BackColor = System.Drawing.Color.Transparent;
            this.lb_GameCoSpace.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_GameCoSpace.ForeColor = System.Drawing.Color.White;
            this.lb_GameCoSpace.Location = new System.Drawing.Point(68, 48);
            this.lb_GameCoSpace.Size = new System.Drawing.Size(66, 20);
            this.lb_GameCoSpace.Text = "CoSpace";
            this.lb_GameCoSpace.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_GameCoSpace.Click += new System.EventHandler(this.lb_GameCoSpace_Click);
            this.lb_GameCoSpace.Name = "lb_GameCoSpace";
            // 
            // lb_GamePenalty
            // 
            this.lb_GamePenalty.BackColor = System.Drawing.Color.Transparent;
            this.lb_GamePenalty.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_GamePenalty.ForeColor = System.Drawing.Color.White;
            this.lb_GamePenalty.Location = new System.Drawing.Point(137, 48);
            this.lb_GamePenalty.Size = new System.Drawing.Size(70, 20);
            this.lb_GamePenalty.Text = "Penalty";
            this.lb_GamePenalty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_GamePenalty.Click += new System.EventHandler(this.lb_GamePenalty_Click);
            this.lb_GamePenalty.Name = "lb_GamePenalty";
            // 
            // picJoystickA
            // 
            this.picJoystickA.BackColor = System.Drawing.Color.Transparent;
            this.picJoystickA.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picJoystickA.Location = new System.Drawing.Point(125, 22);
            this.picJoystickA.Size = new System.Drawing.Size(80, 66);
            this.picJoystickA.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picJoystickA.TabStop = false;
            this.picJoystickA.MouseLeave += new System.EventHandler(this.picJoystickA_MouseLeave);
            this.picJoystickA.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picJoystickA_MouseMove);
            this.picJoystickA.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picJoystickA_MouseUp);
            this.picJoystickA.Name = "picJoystickA";
            // 
            // pB_GamePlay
            // 
            this.pB_GamePlay.BackColor = System.Drawing.Color.Transparent;
            this.pB_GamePlay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_GamePlay.Location = new System.Drawing.Point(5, 93);
            this.pB_GamePlay.Size = new System.Drawing.Size(32, 32);
            this.pB_GamePlay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_GamePlay.TabStop = false;
            this.pB_GamePlay.Image = global::ZALVETIA.Rescue.Properties.Resources.Game_Play_Normal;
            this.pB_GamePlay.Click += new System.EventHandler(this.pB_GamePlay_Click);
            this.pB_GamePlay.Name = "pB_GamePlay";
            // 
            // pB_GamePause
            // 
            this.pB_GamePause.BackColor = System.Drawing.Color.Transparent;
            this.pB_GamePause.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_GamePause.Location = new System.Drawing.Point(40, 93);
            this.pB_GamePause.Size = new System.Drawing.Size(32, 32);
            this.pB_GamePause.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_GamePause.TabStop = false;
            this.pB_GamePause.Image = global::ZALVETIA.Rescue.Properties.Resources.Game_Pause_Normal;
            this.pB_GamePause.Click += new System.EventHandler(this.pB_GamePause_Click);
            this.pB_GamePause.Name = "pB_GamePause";
            // 
            // pB_GameStop
            // 
            this.pB_GameStop.BackColor = System.Drawing.Color.Transparent;
            this.pB_GameStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_GameStop.Location = new System.Drawing.Point(80, 93);
            this.pB_GameStop.Size = new System.Drawing.Size(32, 32);
            this.pB_GameStop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_GameStop.TabStop = false;
            this.pB_GameStop.Image = global::ZALVETIA.Rescue.Properties.Resources.Game_Stop_Normal;
            this.pB_GameStop.Click += new System.EventHandler(this.pB_GameStop_Click);
            this.pB_GameStop.Name = "pB_GameStop";
            // 
            // pB_AI
            // 
            this.pB_AI.BackColor = System.Drawing.Color.Transparent;
            this.pB_AI.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_AI.Location = new System.Drawing.Point(120, 93);
            this.pB_AI.Size = new System.Drawing.Size(32, 32);
            this.pB_AI.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_AI.TabStop = false;
            this.pB_AI.Image = global::ZALVETIA.Rescue.Properties.Resources.Game_AI_Normal;
            this.pB_AI.Click += new System.EventHandler(this.pB_AI_Click);
            this.pB_AI.Name = "pB_AI";
            // 
            // pB_AIDebug
            // 
            this.pB_AIDebug.BackColor = System.Drawing.Color.Transparent;
            this.pB_AIDebug.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_AIDebug.Location = new System.Drawing.Point(160, 93);
            this.pB_AIDebug.Size = new System.Drawing.Size(32, 32);
            this.pB_AIDebug.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_AIDebug.TabStop = false;
            this.pB_AIDebug.Image = global::ZALVETIA.Rescue.Properties.Resources.Game_Debug_Normal;
            this.pB_AIDebug.Click += new System.EventHandler(this.pB_AIDebug_Click);
            this.pB_AIDebug.Name = "pB_AIDebug";
            // 
            // pB_GameReset
            // 
            this.pB_GameReset.BackColor = System.Drawing.Color.Transparent;
            this.pB_GameReset.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_GameReset.Location = new System.Drawing.Point(137, 93);
            this.pB_GameReset.Size = new System.Drawing.Size(32, 32);
            this.pB_GameReset.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_GameReset.TabStop = false;
            this.pB_GameReset.Image = global::ZALVETIA.Rescue.Properties.Resources.Game_Reset_Normal;
            this.pB_GameReset.Click += new System.EventHandler(this.pB_GameReset_Click);
            this.pB_GameReset.Name = "pB_GameReset";
            // 
            // panel_RobotWorld
            // 
            this.panel_RobotWorld.Controls.Add(this.PB_VirtualBlue);
            this.panel_RobotWorld.Controls.Add(this.PB_RealBlue);
            this.panel_RobotWorld.Controls.Add(this.PB_VirtualRed);
            this.panel_RobotWorld.Controls.Add(this.PB_RealRed);
            this.panel_RobotWorld.Controls.Add(this.label10);
            this.panel_RobotWorld.Controls.Add(this.lb_Blue_Load);
            this.panel_RobotWorld.Controls.Add(this.lb_Red_Load);
            this.panel_RobotWorld.Controls.Add(this.lb_Blue_Relocate);
            this.panel_RobotWorld.Controls.Add(this.lb_Red_Relocate);
            this.panel_RobotWorld.Controls.Add(this.lb_Blue_Quit);
            this.panel_RobotWorld.Controls.Add(this.lb_Red_Quit);
            this.panel_RobotWorld.Controls.Add(this.lb_WorldA);
            this.panel_RobotWorld.Controls.Add(this.lb_WorldB);
            this.panel_RobotWorld.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.panel_RobotWorld.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel_RobotWorld.Location = new System.Drawing.Point(0, 130);
            this.panel_RobotWorld.Size = new System.Drawing.Size(211, 120);
            this.panel_RobotWorld.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.Rescue_UI_RobotBG;
            this.panel_RobotWorld.Name = "panel_RobotWorld";
            // 
            // PB_VirtualBlue
            // 
            this.PB_VirtualBlue.BackColor = System.Drawing.Color.Transparent;
            this.PB_VirtualBlue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_VirtualBlue.Location = new System.Drawing.Point(10, 5);
            this.PB_VirtualBlue.Size = new System.Drawing.Size(40, 40);
            this.PB_VirtualBlue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_VirtualBlue.TabStop = false;
            this.PB_VirtualBlue.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.Rob_Blue_Virtual_NORMAL;
            this.PB_VirtualBlue.Click += new System.EventHandler(this.PB_VirtualBlue_Click);
            this.PB_VirtualBlue.Name = "PB_VirtualBlue";
            // 
            // PB_RealBlue
            // 
            this.PB_RealBlue.BackColor = System.Drawing.Color.Transparent;
            this.PB_RealBlue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_RealBlue.Location = new System.Drawing.Point(55, 5);
            this.PB_RealBlue.Size = new System.Drawing.Size(40, 40);
            this.PB_RealBlue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_RealBlue.TabStop = false;
            this.PB_RealBlue.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.Rob_Blue_Real_NORMAL;
            this.PB_RealBlue.Click += new System.EventHandler(this.PB_RealBlue_Click);
            this.PB_RealBlue.DoubleClick += new System.EventHandler(this.PB_RealBlue_DoubleClick);
            this.PB_RealBlue.Name = "PB_RealBlue";
            // 
            // PB_VirtualRed
            // 
            this.PB_VirtualRed.BackColor = System.Drawing.Color.Transparent;
            this.PB_VirtualRed.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_VirtualRed.Location = new System.Drawing.Point(115, 5);
            this.PB_VirtualRed.Size = new System.Drawing.Size(40, 40);
            this.PB_VirtualRed.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_VirtualRed.TabStop = false;
            this.PB_VirtualRed.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.ROb_Red_Virtual_NORMAL;
            this.PB_VirtualRed.Click += new System.EventHandler(this.PB_VirtualRed_Click);
            this.PB_VirtualRed.Name = "PB_VirtualRed";
            // 
            // PB_RealRed
            // 
            this.PB_RealRed.BackColor = System.Drawing.Color.Transparent;
            this.PB_RealRed.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_RealRed.Location = new System.Drawing.Point(160, 5);
            this.PB_RealRed.Size = new System.Drawing.Size(40, 40);
            this.PB_RealRed.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_RealRed.TabStop = false;
            this.PB_RealRed.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.Rob_Red_Real_NORMAL;
            this.PB_RealRed.Click += new System.EventHandler(this.PB_RealRed_Click);
            this.PB_RealRed.DoubleClick += new System.EventHandler(this.PB_RealRed_DoubleClick);
            this.PB_RealRed.Name = "PB_RealRed";
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(95, 15);
            this.label10.Size = new System.Drawing.Size(20, 20);
            this.label10.Text = "vs";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label10.Name = "label10";
            // 
            // lb_Blue_Load
            // 
            this.lb_Blue_Load.BackColor = System.Drawing.Color.Transparent;
            this.lb_Blue_Load.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_Blue_Load.ForeColor = System.Drawing.Color.White;
            this.lb_Blue_Load.Location = new System.Drawing.Point(2, 52);
            this.lb_Blue_Load.Size = new System.Drawing.Size(66, 20);
            this.lb_Blue_Load.Text = "Load";
            this.lb_Blue_Load.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_Blue_Load.Click += new System.EventHandler(this.lb_Blue_Load_Click);
            this.lb_Blue_Load.Name = "lb_Blue_Load";
            // 
            // lb_Red_Load
            // 
            this.lb_Red_Load.BackColor = System.Drawing.Color.Transparent;
            this.lb_Red_Load.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_Red_Load.ForeColor = System.Drawing.Color.White;
            this.lb_Red_Load.Location = new System.Drawing.Point(143, 52);
            this.lb_Red_Load.Size = new System.Drawing.Size(66, 20);
            this.lb_Red_Load.Text = "Load";
            this.lb_Red_Load.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_Red_Load.Click += new System.EventHandler(this.lb_Red_Load_Click);
            this.lb_Red_Load.Name = "lb_Red_Load";
            // 
            // lb_Blue_Relocate
            // 
            this.lb_Blue_Relocate.BackColor = System.Drawing.Color.Transparent;
            this.lb_Blue_Relocate.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_Blue_Relocate.ForeColor = System.Drawing.Color.White;
            this.lb_Blue_Relocate.Location = new System.Drawing.Point(2, 74);
            this.lb_Blue_Relocate.Size = new System.Drawing.Size(66, 20);
            this.lb_Blue_Relocate.Text = "Relocate";
            this.lb_Blue_Relocate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_Blue_Relocate.Click += new System.EventHandler(this.lb_Blue_Relocate_Click);
            this.lb_Blue_Relocate.Name = "lb_Blue_Relocate";
            // 
            // lb_Red_Relocate
            // 
            this.lb_Red_Relocate.BackColor = System.Drawing.Color.Transparent;
            this.lb_Red_Relocate.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_Red_Relocate.ForeColor = System.Drawing.Color.White;
            this.lb_Red_Relocate.Location = new System.Drawing.Point(143, 74);
            this.lb_Red_Relocate.Size = new System.Drawing.Size(66, 20);
            this.lb_Red_Relocate.Text = "Relocate";
            this.lb_Red_Relocate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_Red_Relocate.Click += new System.EventHandler(this.lb_Red_Relocate_Click);
            this.lb_Red_Relocate.Name = "lb_Red_Relocate";
            // 
            // lb_Blue_Quit
            // 
            this.lb_Blue_Quit.BackColor = System.Drawing.Color.Transparent;
            this.lb_Blue_Quit.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_Blue_Quit.ForeColor = System.Drawing.Color.White;
            this.lb_Blue_Quit.Location = new System.Drawing.Point(2, 96);
            this.lb_Blue_Quit.Size = new System.Drawing.Size(66, 20);
            this.lb_Blue_Quit.Text = "Quit";
            this.lb_Blue_Quit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_Blue_Quit.Click += new System.EventHandler(this.lb_Blue_Quit_Click);
            this.lb_Blue_Quit.Name = "lb_Blue_Quit";
            // 
            // lb_Red_Quit
            // 
            this.lb_Red_Quit.BackColor = System.Drawing.Color.Transparent;
            this.lb_Red_Quit.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_Red_Quit.ForeColor = System.Drawing.Color.White;
            this.lb_Red_Quit.Location = new System.Drawing.Point(143, 96);
            this.lb_Red_Quit.Size = new System.Drawing.Size(66, 20);
            this.lb_Red_Quit.Text = "Quit";
            this.lb_Red_Quit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_Red_Quit.Click += new System.EventHandler(this.lb_Red_Quit_Click);
            this.lb_Red_Quit.Name = "lb_Red_Quit";
            // 
            // lb_WorldA
            // 
            this.lb_WorldA.BackColor = System.Drawing.Color.Transparent;
            this.lb_WorldA.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_WorldA.ForeColor = System.Drawing.Color.White;
            this.lb_WorldA.Location = new System.Drawing.Point(70, 60);
            this.lb_WorldA.Size = new System.Drawing.Size(71, 20);
            this.lb_WorldA.Text = "World A";
            this.lb_WorldA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_WorldA.Click += new System.EventHandler(this.lb_WorldA_Click);
            this.lb_WorldA.Name = "lb_WorldA";
            // 
            // lb_WorldB
            // 
            this.lb_WorldB.BackColor = System.Drawing.Color.Transparent;
            this.lb_WorldB.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lb_WorldB.ForeColor = System.Drawing.Color.White;
            this.lb_WorldB.Location = new System.Drawing.Point(70, 86);
            this.lb_WorldB.Size = new System.Drawing.Size(71, 20);
            this.lb_WorldB.Text = "World B";
            this.lb_WorldB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_WorldB.Click += new System.EventHandler(this.lb_WorldB_Click);
            this.lb_WorldB.Name = "lb_WorldB";
            // 
            // panel_Map
            // 
            this.panel_Map.Controls.Add(this.pB_MapCtl);
            this.panel_Map.Controls.Add(this.label_MapPanel);
            this.panel_Map.Controls.Add(this.pictureBox7);
            this.panel_Map.Controls.Add(this.lable_Map_Map);
            this.panel_Map.Controls.Add(this.lable_Map_Camera);
            this.panel_Map.Controls.Add(this.lable_Map_Edit);
            this.panel_Map.Controls.Add(this.lable_CaptureBMP);
            this.panel_Map.Controls.Add(this.PB_FieldMap);
            this.panel_Map.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.panel_Map.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel_Map.Location = new System.Drawing.Point(0, 250);
            this.panel_Map.Size = new System.Drawing.Size(211, 164);
            this.panel_Map.Name = "panel_Map";
            // 
            // pB_MapCtl
            // 
            this.pB_MapCtl.BackColor = System.Drawing.Color.Transparent;
            this.pB_MapCtl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_MapCtl.Location = new System.Drawing.Point(0, 0);
            this.pB_MapCtl.Size = new System.Drawing.Size(18, 18);
            this.pB_MapCtl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_MapCtl.TabStop = false;
            this.pB_MapCtl.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.zoom_out_hightlight;
            this.pB_MapCtl.Click += new System.EventHandler(this.pB_MapCtl_Click);
            this.pB_MapCtl.Name = "pB_MapCtl";
            // 
            // label_MapPanel
            // 
            this.label_MapPanel.BackColor = System.Drawing.Color.Transparent;
            this.label_MapPanel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.label_MapPanel.ForeColor = System.Drawing.Color.White;
            this.label_MapPanel.Location = new System.Drawing.Point(20, 0);
            this.label_MapPanel.Size = new System.Drawing.Size(120, 18);
            this.label_MapPanel.Text = "Map";
            this.label_MapPanel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_MapPanel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_MapPanel.Name = "label_MapPanel";
            // 
            // pictureBox7
            // 
            this.pictureBox7.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox7.Location = new System.Drawing.Point(191, 0);
            this.pictureBox7.Size = new System.Drawing.Size(18, 18);
            this.pictureBox7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox7.TabStop = false;
            this.pictureBox7.Name = "pictureBox7";
            // 
            // lable_Map_Map
            // 
            this.lable_Map_Map.BackColor = System.Drawing.Color.Transparent;
            this.lable_Map_Map.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lable_Map_Map.ForeColor = System.Drawing.Color.White;
            this.lable_Map_Map.Location = new System.Drawing.Point(0, 22);
            this.lable_Map_Map.Size = new System.Drawing.Size(24, 18);
            this.lable_Map_Map.Text = "Map";
            this.lable_Map_Map.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lable_Map_Map.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Bold);
            this.lable_Map_Map.Click += new System.EventHandler(this.label_Map_Map_Click);
            this.lable_Map_Map.Name = "lable_Map_Map";
            // 
            // lable_Map_Camera
            // 
            this.lable_Map_Camera.BackColor = System.Drawing.Color.Transparent;
            this.lable_Map_Camera.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lable_Map_Camera.ForeColor = System.Drawing.Color.White;
            this.lable_Map_Camera.Location = new System.Drawing.Point(0, 44);
            this.lable_Map_Camera.Size = new System.Drawing.Size(24, 18);
            this.lable_Map_Camera.Text = "Cam";
            this.lable_Map_Camera.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lable_Map_Camera.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Bold);
            this.lable_Map_Camera.Click += new System.EventHandler(this.label_Map_Camera_Click);
            this.lable_Map_Camera.Name = "lable_Map_Camera";
            // 
            // lable_Map_Edit
            // 
            this.lable_Map_Edit.BackColor = System.Drawing.Color.Transparent;
            this.lable_Map_Edit.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lable_Map_Edit.ForeColor = System.Drawing.Color.White;
            this.lable_Map_Edit.Location = new System.Drawing.Point(0, 66);
            this.lable_Map_Edit.Size = new System.Drawing.Size(24, 18);
            this.lable_Map_Edit.Text = "Edit";
            this.lable_Map_Edit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lable_Map_Edit.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Bold);
            this.lable_Map_Edit.Click += new System.EventHandler(this.label_Map_Edit_Click);
            this.lable_Map_Edit.Name = "lable_Map_Edit";
            // 
            // lable_CaptureBMP
            // 
            this.lable_CaptureBMP.BackColor = System.Drawing.Color.Transparent;
            this.lable_CaptureBMP.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.lable_CaptureBMP.ForeColor = System.Drawing.Color.White;
            this.lable_CaptureBMP.Location = new System.Drawing.Point(0, 88);
            this.lable_CaptureBMP.Size = new System.Drawing.Size(24, 18);
            this.lable_CaptureBMP.Text = "Cap";
            this.lable_CaptureBMP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lable_CaptureBMP.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Bold);
            this.lable_CaptureBMP.Click += new System.EventHandler(this.label_CaptureBMP_Click);
            this.lable_CaptureBMP.Visible = false;
            this.lable_CaptureBMP.Name = "lable_CaptureBMP";
            // 
            // PB_FieldMap
            // 
            this.PB_FieldMap.BackColor = System.Drawing.Color.Transparent;
            this.PB_FieldMap.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PB_FieldMap.Location = new System.Drawing.Point(24, 22);
            this.PB_FieldMap.Size = new System.Drawing.Size(184, 138);
            this.PB_FieldMap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PB_FieldMap.TabStop = false;
            this.PB_FieldMap.BackColor = System.Drawing.Color.Black;
            this.PB_FieldMap.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PB_FieldMap_MouseClick);
            this.PB_FieldMap.Name = "PB_FieldMap";
            // 
            // panel_Sensors
            // 
            this.panel_Sensors.Controls.Add(this.pB_SensorsCtl);
            this.panel_Sensors.Controls.Add(this.pictureBox6);
            this.panel_Sensors.Controls.Add(this.pB_Sensors);
            this.panel_Sensors.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.panel_Sensors.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel_Sensors.Location = new System.Drawing.Point(0, 414);
            this.panel_Sensors.Size = new System.Drawing.Size(211, 323);
            this.panel_Sensors.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Sensors_Paint);
            this.panel_Sensors.Name = "panel_Sensors";
            // 
            // pB_SensorsCtl
            // 
            this.pB_SensorsCtl.BackColor = System.Drawing.Color.Transparent;
            this.pB_SensorsCtl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_SensorsCtl.Location = new System.Drawing.Point(0, 0);
            this.pB_SensorsCtl.Size = new System.Drawing.Size(18, 18);
            this.pB_SensorsCtl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_SensorsCtl.TabStop = false;
            this.pB_SensorsCtl.BackgroundImage = global::ZALVETIA.Rescue.Properties.Resources.zoom_out_hightlight;
            this.pB_SensorsCtl.Click += new System.EventHandler(this.pB_SensorsCtl_Click);
            this.pB_SensorsCtl.Name = "pB_SensorsCtl";
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox6.Location = new System.Drawing.Point(20, 0);
            this.pictureBox6.Size = new System.Drawing.Size(120, 18);
            this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox6.TabStop = false;
            this.pictureBox6.Name = "pictureBox6";
            // 
            // pB_Sensors
            // 
            this.pB_Sensors.BackColor = System.Drawing.Color.Transparent;
            this.pB_Sensors.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pB_Sensors.Location = new System.Drawing.Point(0, 18);
            this.pB_Sensors.Size = new System.Drawing.Size(211, 305);
            this.pB_Sensors.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pB_Sensors.TabStop = false;
            this.pB_Sensors.Paint += new System.Windows.Forms.PaintEventHandler(this.pB_Sensors_Paint);
            this.pB_Sensors.Name = "pB_Sensors";
            // 
            // ControlForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ClientSize = new System.Drawing.Size(211, 737);
            this.Controls.Add(this.panel_Game);
            this.Controls.Add(this.panel_RobotWorld);
            this.Controls.Add(this.panel_Map);
            this.Controls.Add(this.panel_Sensors);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 110);
            this.MaximizeBox = false;
            this.Name = "ControlForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CoSpace Rescue";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ControlForm_FormClosing);
            this.Load += new System.EventHandler(this.ControlForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ControlForm_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ControlForm_KeyUp);
            this.panel_Game.ResumeLayout(false);
            this.panel_RobotWorld.ResumeLayout(false);
            this.panel_Map.ResumeLayout(false);
            this.panel_Sensors.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
