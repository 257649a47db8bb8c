/*
 * Turns a robot design into sensor values each frame, runs a team's native AI library against
 * them, and renders a synthetic front camera. Update runs every frame: under the shared poseLock
 * it recomputes the two colour-sensor points, counts down the arm timer and rebuilds sensorValues;
 * about every 0.1 time units it also renders the camera into FrontCamBMP and visionValues. ExeAI
 * reads those values through GetData, appends vision values when bAICam is set, calls the native
 * RunAI, and passes the result to ApplyAIOutput, which external callers can also use. Colour
 * ranges come from a per-robot text file and are compiled into colorTable by InitLookupTable,
 * which must run again after colors or bRGBColorSpace change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using CS.Base.Doc;
using CS.Base.RobotDesign;
using Microsoft.Robotics.Simulation.Engine;
using pm = Microsoft.Robotics.PhysicalModel;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>
    /// The virtual robot: a wheel robot with an arm to collect and deposit objects, the sensors of its design
    /// file, a front camera on vision platforms, and a team's AI library that drives it.
    /// </summary>
    public class DIY_WheelWithArm_RobotEntity : DIY_WheelRobot_Entity
    {
        /// <summary>
        /// Search moves to Collecting or Unload_post when ApplyAIOutput accepts an action. When
        /// armTimer runs out, Update moves to Found or Unloaded. Within this class, only
        /// StartSearch returns the robot to Search.
        /// </summary>
        public enum SearchState { Search, Collecting, Found, Unload_post, Unloaded }

        /// <summary>A colour range of the camera: Min1..Max1, Min2..Max2, Min3..Max3 in RGB or HSL, and an area in cm2.</summary>
        public class ColorRange
        {
            public string Name;
            /// <summary>
            /// Inclusive bounds on three channels, read as R, G, B when bRGBColorSpace is set and
            /// as H, S, L (each 0..255) otherwise.
            /// </summary>
            public int Min1, Max1, Min2, Max2, Min3, Max3;
            public int AMin, AMax;

            public ColorRange(string name, int min1, int max1, int min2, int max2, int min3, int max3)
            {
                Name = name;
                Min1 = min1; Max1 = max1; Min2 = min2; Max2 = max2; Min3 = min3; Max3 = max3;
            }

            /// <summary>
            /// All fields are strings or ints, so a shallow copy is fully independent of the
            /// original.
            /// </summary>
            public ColorRange Clone()
            {
                return (ColorRange)MemberwiseClone();
            }

            /// <summary>
            /// Bounds are inclusive on both ends: with Min1 = 0 and Max1 = 50, a v1 of 50 matches
            /// and 51 does not.
            /// </summary>
            public bool Contains(int v1, int v2, int v3)
            {
                return v1 >= Min1 && v1 <= Max1 && v2 >= Min2 && v2 <= Max2 && v3 >= Min3 && v3 <= Max3;
            }

            public override string ToString()
            {
                return Name == null || Name.Length == 0 ? "(no name)" : Name;
            }
        }

        #region The AI library
        /// <summary>
        /// The team's AI is a native library loaded at run time; names are passed as ANSI because
        /// GetProcAddress takes ANSI export names.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibrary(string file);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr GetProcAddress(IntPtr module, string name);
        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr module);

        /// <summary>
        /// The exports must use the cdecl convention. TextFn returns a pointer to an ANSI string,
        /// which is read with PtrToStringAnsi.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate IntPtr TextFn();
        /// <summary>
        /// The arrays are passed as pointers to int blocks. The AI writes three ints into output,
        /// and ExeAI allocates exactly three.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void RunAIFn(int[] sensors, int count, int time, int mode, int[] output);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int TeleportFn();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void SuperObjFn(int x, int y, int num);

        /// <summary>
        /// Nonzero only between a successful LoadAI and the next UnLoadAI.
        /// </summary>
        IntPtr aiModule = IntPtr.Zero;
        /// <summary>
        /// Not cleared by UnLoadAI, so the identity of the last AI stays available after it is
        /// unloaded.
        /// </summary>
        string aiArchive = "";
        TextFn aiTeamName, aiDebugInfo;
        /// <summary>
        /// A null aiRun means no AI is loaded. Every wrapper checks it before calling any of the
        /// other delegates.
        /// </summary>
        RunAIFn aiRun;
        TeleportFn aiTeleport;
        SuperObjFn aiSuperObj;
        #endregion

        /// <summary>
        /// Time the robot stands still during a collect or deposit, counted down in Update by each
        /// frame's elapsed time.
        /// </summary>
        public const float ArmTime = 3.0f;
        public int Team;
        public int AI_TeamID;
        public bool bBotNRoll;
        /// <summary>
        /// bInBlindArea blanks the GPS values. bSaveBMPData is cleared after one snapshot has been
        /// written.
        /// </summary>
        public bool bShowFrontCam, bSaveBMPData, bAICam, bInBlindArea;
        /// <summary>
        /// Changing bRGBColorSpace only affects the camera after InitLookupTable rebuilds the
        /// table.
        /// </summary>
        public bool bRGBColorSpace = true, bColorCodedImage;
        public string BMPDataFile;
        /// <summary>
        /// Snapshot of the colour-sensor points taken at the moment an arm action starts.
        /// </summary>
        public RulePos RulePos_Unload = new RulePos();
        /// <summary>
        /// Replaced on each Update with points 8 cm ahead of the centre and 4 cm to either side.
        /// </summary>
        public RulePos RulePos_Current = new RulePos();
        public SearchState RobSearchState = SearchState.Search;
        public List<ColorRange> colors = new List<ColorRange>();

        public string AI_File { get; private set; }
        public Image FrontCamBMP { get; private set; }

        readonly RE_Interface design;
        readonly bool bHasVision;
        xna.Vector3 fieldOffset;
        int aiPoseUpdate;
        float armTimer;
        int gameTime;
        /// <summary>
        /// Replaced as a whole under poseLock and cloned by GetData, so a reader never sees a
        /// half-built array.
        /// </summary>
        int[] sensorValues = new int[0];
        /// <summary>
        /// Three values per colour range (area, x, y), replaced as a whole by FindColors.
        /// </summary>
        int[] visionValues = new int[0];
        /// <summary>
        /// 32768 cells, 5 bits per channel. A cell holds 0 for no range, otherwise the 1-based
        /// index of the range.
        /// </summary>
        byte[] colorTable = new byte[32 * 32 * 32];
        float camTimer;

        public DIY_WheelWithArm_RobotEntity(int type, pm.Vector3 position, RE_Interface rdi, bool vision)
        {
            // Only the position is set here; Rotation keeps its default until SetPose sets it.
            Position = new xna.Vector3(position.X, position.Y, position.Z);
            design = rdi;
            bHasVision = vision;
        }

        public DIY_WheelWithArm_RobotEntity(pm.Vector3 position, RE_Interface rdi, bool botNRoll, bool vision)
            : this(0, position, rdi, vision)
        {
            bBotNRoll = botNRoll;
        }

        public RE_Interface Get_RE_Interface()
        {
            return design;
        }

        string ColorFile
        {
            // One file per robot name, with spaces turned into underscores: a robot named "Blue
            // One" reads and writes ColorRanges_Blue_One.txt.
            get { return CSF.Get(CSFolder.RSC_Binary) + "ColorRanges_" + State.Name.Replace(' ', '_') + ".txt"; }
        }

        /// <summary>Reads the colour ranges saved for this robot.</summary>
        public override void Initialize()
        {
            // Returns quietly without vision, without a name, or without a saved file; colors is
            // then left as it was.
            if (!bHasVision || State.Name == null || !File.Exists(ColorFile)) return;
            string[] lines = File.ReadAllLines(ColorFile);
            // The first line selects the space: "RGB" means RGB, and any other text means HSL.
            bRGBColorSpace = lines[0] == "RGB";
            var read = new List<ColorRange>();
            for (int i = 1; i < lines.Length; i++)
            {
                // Each later line holds tab-separated fields: name, six bounds, AMin and AMax. A
                // short or non-numeric line throws.
                string[] v = lines[i].Split('\t');
                read.Add(new ColorRange(v[0], int.Parse(v[1]), int.Parse(v[2]), int.Parse(v[3]), int.Parse(v[4]), int.Parse(v[5]), int.Parse(v[6]))
                { AMin = int.Parse(v[7]), AMax = int.Parse(v[8]) });
            }
            // colors is replaced only after every line has parsed, so a failed read leaves the old
            // list in place.
            colors = read;
            InitLookupTable();
        }

        public void SaveColorRanges()
        {
            // Writes the same layout that Initialize reads: a space line, then one tab-separated
            // line per range.
            var lines = new List<string> { bRGBColorSpace ? "RGB" : "HSL" };
            foreach (ColorRange c in colors)
                lines.Add(string.Join("\t", c.Name, c.Min1, c.Max1, c.Min2, c.Max2, c.Min3, c.Max3, c.AMin, c.AMax));
            File.WriteAllLines(ColorFile, lines);
        }

        #region Pose
        public void SetPose(xna.Vector3 pos, xna.Vector3 rotDeg)
        {
            // Taken together under the lock, so Update never computes sensor points from a
            // half-set pose.
            lock (poseLock)
            {
                Position = pos;
                Rotation = rotDeg;
            }
        }

        public xna.Vector3 GetPosition()
        {
            return Position;
        }

        public void Stop()
        {
            SetSpeed(0, 0);
        }

        public void SetFieldOffset(xna.Vector3 offset)
        {
            fieldOffset = offset;
        }

        /// <summary>0: the AI gets no position; 1 or 2: it gets it (GonvertTo_PositionOnField), but not in a blind area.</summary>
        public void SetAIPoseUpdate(int mode)
        {
            aiPoseUpdate = mode;
        }

        /// <summary>A world position in centimetres from the left (X) and bottom (Z) edges of the field SetFieldOffset named.</summary>
        public xna.Vector3 GonvertTo_PositionOnField(xna.Vector3 pos)
        {
            // Metres become centimetres, and X runs opposite to world X. Example: with
            // fieldOffset.X = 2 and pos.X = 1.5, the result X is 50.
            return new xna.Vector3((fieldOffset.X - pos.X) * 100, pos.Y, (pos.Z - fieldOffset.Z) * 100);
        }

        /// <summary>A point of the robot: forward and to the left of its centre, in metres.</summary>
        xna.Vector3 Ahead(float forward, float left)
        {
            // Rotation.Y is a yaw in degrees. At 0, forward is +Z and left is +X; at 90, forward
            // is +X and left is -Z.
            double a = Rotation.Y * Math.PI / 180;
            return Position + new xna.Vector3((float)(forward * Math.Sin(a) + left * Math.Cos(a)), 0, (float)(forward * Math.Cos(a) - left * Math.Sin(a)));
        }
        #endregion

        #region AI
        public bool LoadAI(string file)
        {
            // Unloading first means a failed load leaves no AI at all rather than the previous
            // one.
            UnLoadAI();
            IntPtr module = LoadLibrary(file);
            if (module == IntPtr.Zero) return false;
            IntPtr name = GetProcAddress(module, "GetTeamName"), run = GetProcAddress(module, "RunAI"),
                   tele = GetProcAddress(module, "GetTeleport"), super = GetProcAddress(module, "SetSuperObj"),
                   debug = GetProcAddress(module, "GetDebugInfo");
            // All five exports are required. If any is missing, the module is released and the
            // entity stays without an AI.
            if (name == IntPtr.Zero || run == IntPtr.Zero || tele == IntPtr.Zero || super == IntPtr.Zero || debug == IntPtr.Zero)
            {
                FreeLibrary(module);
                return false;
            }
            aiModule = module;
            // These delegates point into the loaded module, so they are usable only until UnLoadAI
            // frees it.
            aiTeamName = Marshal.GetDelegateForFunctionPointer<TextFn>(name);
            aiRun = Marshal.GetDelegateForFunctionPointer<RunAIFn>(run);
            aiTeleport = Marshal.GetDelegateForFunctionPointer<TeleportFn>(tele);
            aiSuperObj = Marshal.GetDelegateForFunctionPointer<SuperObjFn>(super);
            aiDebugInfo = Marshal.GetDelegateForFunctionPointer<TextFn>(debug);
            // AI_File and aiRun are set before the archive string is built, because GetTeamName
            // returns an empty string while aiRun is null.
            AI_File = file;
            // The whole file is hashed, and the 16 MD5 bytes become 32 uppercase hex digits with
            // the dashes removed.
            using (var md5 = System.Security.Cryptography.MD5.Create())
                aiArchive = "AI File: " + Path.GetFileName(file) + "\r\nTeam: " + GetTeamName() + "\r\nMD5: "
                    + BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(file))).Replace("-", "");
            return true;
        }

        public void UnLoadAI()
        {
            // Only aiRun is nulled here, which is enough because every wrapper checks it before
            // touching the other delegates.
            if (aiModule != IntPtr.Zero) FreeLibrary(aiModule);
            aiModule = IntPtr.Zero;
            aiRun = null;
            AI_File = null;
        }

        public string GetTeamName()
        {
            return aiRun == null ? "" : Marshal.PtrToStringAnsi(aiTeamName());
        }

        public string Get_AI_FileName()
        {
            return AI_File;
        }

        /// <summary>What identifies the AI last loaded (also after the game's end unloads it): its file, team and the MD5 of the file.</summary>
        public string Get_AI_ArchiveString()
        {
            return aiArchive;
        }

        /// <summary>
        /// One step of the AI: it gets the sensor values (GetData, then area, x and y of each colour range when
        /// bAICam), the time in 1/100 s and the mode (0 World 1, 1 World 2, 10 frozen), and gives the wheel speeds
        /// and an action (1 collect, 2 deposit). In mode 10 the robot stays still.
        /// </summary>
        public void ExeAI(int time, int reserved, int mode)
        {
            // GetData returns the values built during Update, so the Timer sensor shows this time
            // only after the next Update.
            gameTime = time;
            // Starts as zeros, so an AI that writes nothing produces speeds 0, 0 and no action.
            int[] output = new int[3];
            if (aiRun != null)
            {
                int[] inputs;
                GetData(out inputs);
                if (bAICam)
                {
                    // Example: 5 sensor values and 2 colour ranges give 11 inputs, with area, x
                    // and y of range 0 and then range 1 after the sensors.
                    int[] seen = visionValues, all = new int[inputs.Length + seen.Length];
                    inputs.CopyTo(all, 0);
                    seen.CopyTo(all, inputs.Length);
                    inputs = all;
                }
                aiRun(inputs, inputs.Length, time, mode, output);
            }
            // Mode 10 stops the robot even with no AI loaded. With no AI in other modes, the
            // current speeds are left untouched.
            if (mode == 10) Stop();
            else if (aiRun != null) ApplyAIOutput(output[0], output[1], output[2]);
        }

        /// <summary>Wheel speeds and action of an AI step; while the arm works the robot stands still.</summary>
        public void ApplyAIOutput(int left, int right, int action)
        {
            // Uses the same lock as Update, so a state change here and the arm countdown there
            // never interleave.
            lock (poseLock)
            {
                // While the arm works, all input is ignored and the robot is held still until
                // Update ends the action.
                if (RobSearchState == SearchState.Collecting || RobSearchState == SearchState.Unload_post)
                {
                    SetSpeed(0, 0);
                    return;
                }
                SetSpeed(left, right);
                // Arm actions start only from Search. In Found or Unloaded the wheel speeds still
                // apply, but actions 1 and 2 are ignored until StartSearch runs.
                if (RobSearchState != SearchState.Search || (action != 1 && action != 2)) return;
                SetSpeed(0, 0);
                armTimer = ArmTime;
                // A new RulePos with copied points, so later replacements of RulePos_Current do
                // not change it.
                RulePos_Unload = new RulePos { Left_CS_Pos = RulePos_Current.Left_CS_Pos, Right_CS_Pos = RulePos_Current.Right_CS_Pos };
                RobSearchState = action == 1 ? SearchState.Collecting : SearchState.Unload_post;
            }
        }

        public void StartSearch()
        {
            RobSearchState = SearchState.Search;
        }

        public int GetTeleport()
        {
            return aiRun == null ? 0 : aiTeleport();
        }

        public void SetSuperObj(int x, int y, int num)
        {
            if (aiRun != null) aiSuperObj(x, y, num);
        }

        public string GetDebugInfo()
        {
            return aiRun == null ? "" : Marshal.PtrToStringAnsi(aiDebugInfo());
        }
        #endregion

        #region Sensors
        /// <summary>The values of the design's sensors, in the order of COMPONENT_ENUM.</summary>
        public bool GetData(out int[] values)
        {
            // A copy, so callers may change the array freely.
            lock (poseLock) values = (int[])sensorValues.Clone();
            return true;
        }

        public override void Update(FrameUpdate update)
        {
            // The base update runs first, so the sensor points and readings below follow the pose
            // it leaves.
            base.Update(update);
            lock (poseLock)
            {
                RulePos_Current = new RulePos { Left_CS_Pos = Ahead(0.08f, 0.04f), Right_CS_Pos = Ahead(0.08f, -0.04f) };
                // Counts down only while positive; the state changes once, on the frame the timer
                // crosses zero. Example: 0.05 left and 0.1 elapsed gives -0.05, and the state
                // moves on.
                if (armTimer > 0 && (armTimer -= (float)update.ElapsedTime) <= 0)
                {
                    if (RobSearchState == SearchState.Collecting) RobSearchState = SearchState.Found;
                    if (RobSearchState == SearchState.Unload_post) RobSearchState = SearchState.Unloaded;
                }
                sensorValues = ReadSensors();
            }
            // Keeps counting down while the camera is off, so the camera renders on the first
            // frame after it is turned on.
            camTimer -= (float)update.ElapsedTime;
            if (bHasVision && camTimer <= 0 && (bShowFrontCam || bAICam || bSaveBMPData))
            {
                camTimer = 0.1f;
                UpdateCamera();
            }
        }

        int[] ReadSensors()
        {
            FieldDesigner field = FieldDesigner.At(Position);
            var values = new List<int>();
            Color left = field == null ? Color.Empty : SeenColor(field, RulePos_Current.Left_CS_Pos);
            Color right = field == null ? Color.Empty : SeenColor(field, RulePos_Current.Right_CS_Pos);
            xna.Vector3 pos = GonvertTo_PositionOnField(Position);
            // Position is reported only when pose updates are enabled and the robot is outside a
            // blind area.
            bool bPosition = aiPoseUpdate != 0 && !bInBlindArea;
            // Walks the enum from Bottom up to, but not including, GPSReceiver3. Each fitted
            // component adds one value and absent ones add none, so the array length equals the
            // number of fitted components. Off the field, every fitted sensor reads 0.
            for (int i = (int)COMPONENT_ENUM.Bottom; i < (int)COMPONENT_ENUM.GPSReceiver3; i++)
            {
                RE_Component comp = DIY_Helper.FindComponent(design, (COMPONENT_ENUM)i);
                if (comp == null) continue;
                if (field == null)
                {
                    values.Add(0);
                    continue;
                }
                switch (comp.Component)
                {
                    case COMPONENT_ENUM.DistanceLeft: values.Add(Distance(field, 45, comp.Max)); break;
                    case COMPONENT_ENUM.DistanceFront: values.Add(Distance(field, 0, comp.Max)); break;
                    case COMPONENT_ENUM.DistanceRight: values.Add(Distance(field, -45, comp.Max)); break;
                    case COMPONENT_ENUM.ColorLeft_R: values.Add(left.R); break;
                    case COMPONENT_ENUM.ColorLeft_G: values.Add(left.G); break;
                    case COMPONENT_ENUM.ColorLeft_B: values.Add(left.B); break;
                    case COMPONENT_ENUM.ColorRight_R: values.Add(right.R); break;
                    case COMPONENT_ENUM.ColorRight_G: values.Add(right.G); break;
                    case COMPONENT_ENUM.ColorRight_B: values.Add(right.B); break;
                    case COMPONENT_ENUM.GPSReceiver1: values.Add(bPosition ? (int)pos.X : 0); break;
                    case COMPONENT_ENUM.GPSReceiver2: values.Add(bPosition ? (int)pos.Z : 0); break;
                    // C#'s % keeps the sign, so a yaw of 450 gives 90 and -90 stays -90.
                    case COMPONENT_ENUM.Compass: values.Add((int)Rotation.Y % 360); break;
                    case COMPONENT_ENUM.Timer: values.Add(gameTime); break;
                    default: values.Add(0); break;
                }
            }
            return values.ToArray();
        }

        /// <summary>Centimetres from the robot's centre to an obstacle or the field's edge, at an angle to the left of its heading.</summary>
        int Distance(FieldDesigner field, double angle, int max)
        {
            // Steps outward 1 cm at a time in field-local metres. Example: with max 100 and an
            // obstacle 37 cm away, the result is 37; if nothing is hit, the result is max. A
            // centre inside an obstacle gives 0.
            double a = (Rotation.Y + angle) * Math.PI / 180;
            for (int cm = 0; cm < max; cm++)
            {
                float x = Position.X - field.Position.X + (float)(cm / 100.0 * Math.Sin(a));
                float z = Position.Z - field.Position.Z + (float)(cm / 100.0 * Math.Cos(a));
                if (field.IsObstacle(x, z) || field.IsOutField_NoFrame(x, z)) return cm;
            }
            return max;
        }

        /// <summary>The colour under a point: an object lying there, else the floor.</summary>
        static Color SeenColor(FieldDesigner field, xna.Vector3 p)
        {
            // The first object within 3 cm horizontally wins, and its fixed colour replaces the
            // floor's.
            lock (RE_GEM.All)
                foreach (RE_GEM gem in RE_GEM.All)
                    if (xna.Vector3.Distance(new xna.Vector3(gem.Position.X, 0, gem.Position.Z), new xna.Vector3(p.X, 0, p.Z)) < 0.03f)
                        return GemColor(gem.Type);
            return field.GetColor(p.X - field.Position.X, p.Z - field.Position.Z);
        }

        static Color GemColor(GemType type)
        {
            switch (type)
            {
                // Each normal object kind has a fixed colour; every other kind is magenta.
                case GemType.NormalIndoor: return Color.FromArgb(0, 0, 0);
                case GemType.NormalGrass: return Color.FromArgb(0, 255, 255);
                case GemType.NormalBridge: return Color.FromArgb(255, 0, 0);
                default: return Color.FromArgb(255, 0, 255);
            }
        }
        #endregion

        #region Camera
        /// <summary>
        /// Rows cover a trapezoid of ground, 8 cm ahead at the bottom row to 60 cm at the top,
        /// widening from 20 cm to 80 cm.
        /// </summary>
        const int CamW = 320, CamH = 240;
        const float CamNear = 0.08f, CamFar = 0.6f, CamNearWidth = 0.2f, CamFarWidth = 0.8f;

        /// <summary>Metres ahead of the robot's centre that a camera row sees, and the width of ground it sees there.</summary>
        static float RowDepth(int v) { return CamNear + (CamH - 1 - v) * (CamFar - CamNear) / (CamH - 1); }
        /// <summary>
        /// Example: row 239 gives a depth of 0.08 m and a width of 0.2 m; row 0 gives 0.6 m and 0.8
        /// m; a depth of 0.34 m gives a width of 0.5 m.
        /// </summary>
        static float RowWidth(float depth) { return CamNearWidth + (depth - CamNear) * (CamFarWidth - CamNearWidth) / (CamFar - CamNear); }

        /// <summary>
        /// The front camera: the field's floor and objects from 8 to 60 cm ahead, 320 x 240, its own colours or,
        /// with bColorCodedImage, the colours of the colour ranges. It also finds each range's area (cm2) and centre for the AI,
        /// and writes the picture's RGB rows to BMPDataFile once when bSaveBMPData.
        /// </summary>
        void UpdateCamera()
        {
            FieldDesigner field = FieldDesigner.At(Position);
            if (field == null) return;
            // One ARGB int per pixel, row 0 at the top, which is the far edge of the view.
            int[] rgb = new int[CamW * CamH];
            for (int v = 0; v < CamH; v++)
            {
                float depth = RowDepth(v), width = RowWidth(depth);
                for (int u = 0; u < CamW; u++)
                {
                    // Column 0 sits almost half a width to the robot's left, and columns move
                    // rightward from there.
                    xna.Vector3 p = Ahead(depth, (0.5f - (u + 0.5f) / CamW) * width);
                    rgb[v * CamW + u] = field.GetColor(p.X - field.Position.X, p.Z - field.Position.Z).ToArgb();
                }
            }
            // Objects are drawn before the snapshot and before classification, so they count in
            // the vision values.
            DrawObjects(rgb);
            if (bSaveBMPData && BMPDataFile != null)
            {
                byte[] data = new byte[CamW * CamH * 3];
                for (int i = 0; i < rgb.Length; i++)
                {
                    // Raw R, G, B bytes per pixel, top row first, with no header: 230400 bytes in
                    // all.
                    data[3 * i] = (byte)(rgb[i] >> 16); data[3 * i + 1] = (byte)(rgb[i] >> 8); data[3 * i + 2] = (byte)rgb[i];
                }
                File.WriteAllBytes(BMPDataFile, data);
                bSaveBMPData = false;
            }
            // Classified before ColorCode overwrites pixels, so areas and centres come from the
            // rendered colours.
            FindColors(rgb);
            if (bColorCodedImage) ColorCode(rgb);
            Bitmap bmp = new Bitmap(CamW, CamH, PixelFormat.Format32bppArgb);
            BitmapData d = bmp.LockBits(new Rectangle(0, 0, CamW, CamH), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // Copied row by row because the bitmap's stride may differ from 320 × 4 bytes.
            for (int v = 0; v < CamH; v++) Marshal.Copy(rgb, v * CamW, d.Scan0 + v * d.Stride, CamW);
            bmp.UnlockBits(d);
            FrontCamBMP = bmp;
        }

        /// <summary>Draws the objects in view as discs of 2 cm radius.</summary>
        void DrawObjects(int[] rgb)
        {
            double a = Rotation.Y * Math.PI / 180;
            lock (RE_GEM.All)
                foreach (RE_GEM gem in RE_GEM.All)
                {
                    float dx = gem.Position.X - Position.X, dz = gem.Position.Z - Position.Z;
                    float depth = (float)(dx * Math.Sin(a) + dz * Math.Cos(a)), left = (float)(dx * Math.Cos(a) - dz * Math.Sin(a));
                    if (depth < CamNear - 0.02f || depth > CamFar + 0.02f) continue;
                    float width = RowWidth(depth);
                    // Inverts the mapping of RowDepth and the pixel loop in UpdateCamera, so a
                    // disc lands where that object's floor point would be drawn.
                    int cu = (int)((0.5f - left / width) * CamW), cv = (int)(CamH - 1 - (depth - CamNear) / (CamFar - CamNear) * (CamH - 1));
                    // Radius in pixels of 2 cm at that depth: about 32 at the near edge and 8 at
                    // the far edge.
                    int r = (int)(0.02f / width * CamW);
                    int color = GemColor(gem.Type).ToArgb();
                    for (int v = Math.Max(0, cv - r); v <= Math.Min(CamH - 1, cv + r); v++)
                        for (int u = Math.Max(0, cu - r); u <= Math.Min(CamW - 1, cu + r); u++)
                            if ((u - cu) * (u - cu) + (v - cv) * (v - cv) <= r * r) rgb[v * CamW + u] = color;
                }
        }

        /// <summary>Builds the table of which colour range (1-based, 0 none) each colour falls in, 32 steps a channel.</summary>
        public void InitLookupTable()
        {
            byte[] table = new byte[32 * 32 * 32];
            for (int i = 0; i < table.Length; i++)
            {
                // Samples the centre of each cell: red comes from bits 10–14, green from bits 5–9,
                // blue from bits 0–4, each step 8 wide plus 4. Index 0 gives (4,4,4); index 32767
                // gives (252,252,252).
                int r = ((i >> 10) << 3) + 4, g = (((i >> 5) & 31) << 3) + 4, b = ((i & 31) << 3) + 4;
                int v1 = r, v2 = g, v3 = b;
                if (!bRGBColorSpace) RGB2HSI(r, g, b, ref v1, ref v2, ref v3);
                // The first matching range wins, and only the first 255 ranges fit in a byte.
                for (int k = 0; k < colors.Count && k < 255; k++)
                    if (colors[k].Contains(v1, v2, v3)) { table[i] = (byte)(k + 1); break; }
            }
            colorTable = table;
        }

        int RangeOf(int argb)
        {
            // Uses the top 5 bits of each channel. Example: (200,100,50) gives 25<<10 | 12<<5 | 6
            // = 25990. The result is -1 for no range.
            return colorTable[((argb >> 19) & 31) << 10 | ((argb >> 11) & 31) << 5 | ((argb >> 3) & 31)] - 1;
        }

        void ColorCode(int[] rgb)
        {
            for (int i = 0; i < rgb.Length; i++)
            {
                int k = RangeOf(rgb[i]);
                // The index is checked against the current count because the table may have been
                // built from an older list.
                if (k >= 0 && k < colors.Count) rgb[i] = RangeColor(colors[k]).ToArgb();
            }
        }

        /// <summary>The colour in the middle of a range.</summary>
        Color RangeColor(ColorRange c)
        {
            int v1 = (c.Min1 + c.Max1) / 2, v2 = (c.Min2 + c.Max2) / 2, v3 = (c.Min3 + c.Max3) / 2;
            if (bRGBColorSpace) return Color.FromArgb(v1, v2, v3);
            // The scaled hue maps to a 0..6 sector. Example: v1 = 128 gives about 3.01, so the (0,
            // x, ch) case applies.
            double h = v1 * 360.0 / 255 / 60, s = v2 / 255.0, l = v3 / 255.0;
            double ch = (1 - Math.Abs(2 * l - 1)) * s, x = ch * (1 - Math.Abs(h % 2 - 1)), m = l - ch / 2;
            double[] p = h < 1 ? new[] { ch, x, 0 } : h < 2 ? new[] { x, ch, 0 } : h < 3 ? new[] { 0, ch, x }
                       : h < 4 ? new[] { 0, x, ch } : h < 5 ? new[] { x, 0, ch } : new[] { ch, 0, x };
            return Color.FromArgb((int)((p[0] + m) * 255), (int)((p[1] + m) * 255), (int)((p[2] + m) * 255));
        }

        /// <summary>For each colour range: its area in cm2 and the centre (x, y from the bottom) of its pixels.</summary>
        void FindColors(int[] rgb)
        {
            int[] values = new int[colors.Count * 3];
            double[] area = new double[colors.Count], sx = new double[colors.Count], sy = new double[colors.Count];
            int[] n = new int[colors.Count];
            for (int v = 0; v < CamH; v++)
            {
                // Pixel width times depth step in m², times 10000 for cm². The bottom row gives
                // about 0.0135 cm² per pixel; the top row about 0.054.
                double pixelArea = RowWidth(RowDepth(v)) / CamW * (CamFar - CamNear) / CamH * 10000;
                for (int u = 0; u < CamW; u++)
                {
                    int k = RangeOf(rgb[v * CamW + u]);
                    if (k < 0 || k >= colors.Count) continue;
                    // y is counted from the bottom, so nearer pixels have smaller y.
                    area[k] += pixelArea; sx[k] += u; sy[k] += CamH - 1 - v; n[k]++;
                }
            }
            // A range with no pixels reports 0, 0, 0.
            for (int k = 0; k < colors.Count; k++)
                if (n[k] > 0)
                {
                    values[3 * k] = (int)area[k]; values[3 * k + 1] = (int)(sx[k] / n[k]); values[3 * k + 2] = (int)(sy[k] / n[k]);
                }
            visionValues = values;
        }

        /// <summary>RGB to HSL, each 0..255 (the hue's 360 degrees scaled to 255).</summary>
        public void RGB2HSI(int r, int g, int b, ref int h, ref int s, ref int i)
        {
            int max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            double d = max - min, hue = 0;
            // Lightness is the rounded-up mean of max and min. Example: (255,0,0) gives 128.
            i = (max + min + 1) / 2;
            // Saturation uses the HSL denominator, which switches at max + min = 255. Example:
            // (255,0,0) gives 255.
            s = d == 0 ? 0 : (int)Math.Round(255 * d / (max + min <= 255 ? max + min : 510 - max - min));
            if (d > 0)
            {
                // The hue sector lies in 0..6; adding 6 wraps negative red-based hues. Example:
                // (0,255,0) gives sector 2, so h = 85.
                if (max == r) hue = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g) hue = (b - r) / d + 2;
                else hue = (r - g) / d + 4;
            }
            h = (int)Math.Round(hue * 60 * 255 / 360);
        }
        #endregion
    }
}
