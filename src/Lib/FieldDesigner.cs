using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using ZALVETIA.Rescue.Map;
using pm = Microsoft.Robotics.PhysicalModel;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>
    /// A field: its design and its rule maps. All queries take field-local metres (x, z relative to Position);
    /// a picture of W x H pixels covers Dimension.X x Dimension.Y metres, x growing to the picture's left and z to its top.
    /// A rule map marks its areas in dark pixels on white.
    /// </summary>
    public class FieldDesigner
    {
        /// <summary>Width of the frame around a field, in metres.</summary>
        public const float FrameWidth = 0.05f;
        /// <summary>How far a placed robot keeps from other robots, agents and objects, in metres.</summary>
        public const float KeepAway = 0.22f;

        /// <summary>The fields whose maps are loaded, by ID: what the robots sense.</summary>
        public static readonly FieldDesigner[] Loaded = new FieldDesigner[3];

        public FieldInfo field_info = new FieldInfo();
        public pm.Vector3 Position { get; set; }
        public int ID { get; set; }

        MapPicture background, objectBox, objectBoxR, trap, specialZone, swampLand, obstacle;
        readonly Random rnd = new Random();

        #region Load
        public void LoadField2016(ref FieldWorld world, bool bBlindArea)
        {
            // X is the world's width and Y its length; every map query scales by these.
            field_info.Dimension = new PointF(world.Width, world.Length);
            field_info.MaxLoadGem = world.MaxLoadGem;
            var teleBlue = new List<xna.Vector4>();
            var teleRed = new List<xna.Vector4>();
            foreach (FieldObject o in world.FieldObjects)
            {
                xna.Vector4 p = new xna.Vector4(o.CX, 0, o.CY, o.Rot);
                switch (o.ObjType)
                {
                    case FieldObjectType.StartBlue: field_info.StartPoint_BlueA = p; break;
                    case FieldObjectType.StartRed: field_info.StartPoint_RedA = p; break;
                    case FieldObjectType.TeleportBlue: Put(teleBlue, o.ObjID, p); break;
                    case FieldObjectType.TeleportRed: Put(teleRed, o.ObjID, p); break;
                    case FieldObjectType.ResetPoint: field_info.ResetPoints.Add(p); break;
                    case FieldObjectType.SuperGemPos: field_info.SuperGemPoses.Add(new xna.Vector3(o.CX, 0.022f, o.CY)); break;
                    case FieldObjectType.Gem: field_info.all_gem.Add(new GemInfo { x = o.CX, z = o.CY, type = (GemType)o.ObjID }); break;
                    case FieldObjectType.BlindArea:
                        if (bBlindArea) field_info.BlindAreas.Add(new RectangleF(o.CX - o.Width / 2, o.CY - o.Length / 2, o.Width, o.Length));
                        break;
                }
            }
            field_info.TeleportBlue = teleBlue.ToArray();
            field_info.TeleportRed = teleRed.ToArray();
        }

        /// <summary>
        /// Grows the list with copies of p up to index, so an ID never listed holds the point that
        /// first reached past it. A negative index throws.
        /// </summary>
        static void Put(List<xna.Vector4> list, int index, xna.Vector4 p)
        {
            while (list.Count <= index) list.Add(p);
            list[index] = p;
        }

        /// <summary>
        /// BackGroundPic and ID must be set first, and ID must be 0 to 2. The field joins Loaded
        /// only after every picture is read. A later field with the same ID replaces it.
        /// </summary>
        public void InitFieldMapInfo(string objectBoxFile, string trapFile, string specialZoneFile, string swampLandFile, string obstacleFile, string objectBoxRFile)
        {
            background = new MapPicture(field_info.BackGroundPic);
            objectBox = new MapPicture(objectBoxFile);
            trap = new MapPicture(trapFile);
            specialZone = new MapPicture(specialZoneFile);
            swampLand = new MapPicture(swampLandFile);
            obstacle = new MapPicture(obstacleFile);
            // Without a red file both teams share one box map.
            objectBoxR = objectBoxRFile == null ? objectBox : new MapPicture(objectBoxRFile);
            Loaded[ID] = this;
        }

        /// <summary>The loaded field nearest to a world position, or null when it is on none.</summary>
        public static FieldDesigner At(xna.Vector3 pos)
        {
            // Fields are tried in ID order and the first whose area holds pos wins; the edge
            // itself counts as off.
            foreach (FieldDesigner f in Loaded)
            {
                if (f == null) continue;
                if (Math.Abs(pos.X - f.Position.X) < f.field_info.Dimension.X / 2 && Math.Abs(pos.Z - f.Position.Z) < f.field_info.Dimension.Y / 2)
                    return f;
            }
            return null;
        }
        #endregion

        #region Rule maps
        public FieldObjectType IsInObjectBox(float x, float z)
        {
            return objectBox.Marked(this, x, z) ? FieldObjectType.D_Start : FieldObjectType._1001;
        }

        public FieldObjectType IsInObjectBox_Red(float x, float z)
        {
            return objectBoxR.Marked(this, x, z) ? FieldObjectType.D_Start : FieldObjectType._1001;
        }

        public bool IsInTrap(float x, float z) { return trap.Marked(this, x, z); }
        public bool IsInSwampLand(float x, float z) { return swampLand.Marked(this, x, z); }
        public bool IsInSpecialZone(float x, float z) { return specialZone.Marked(this, x, z); }
        public bool IsObstacle(float x, float z) { return obstacle.Marked(this, x, z); }

        /// <summary>The floor's colour; white off the picture.</summary>
        public Color GetColor(float x, float z)
        {
            return Color.FromArgb(background.Pixel(this, x, z));
        }

        public bool IsInBlindArea(float x, float z)
        {
            foreach (RectangleF r in field_info.BlindAreas)
                if (r.Contains(x, z)) return true;
            return false;
        }

        public bool IsOutField_NoFrame(float x, float z)
        {
            return Math.Abs(x) > field_info.Dimension.X / 2 || Math.Abs(z) > field_info.Dimension.Y / 2;
        }

        public bool IsOutField_WithFrame(float x, float z)
        {
            // On a 2.4 m wide field, |x| over 1.2 is out without the frame and over 1.25 with it;
            // the edge itself is in.
            return Math.Abs(x) > field_info.Dimension.X / 2 + FrameWidth || Math.Abs(z) > field_info.Dimension.Y / 2 + FrameWidth;
        }
        #endregion

        #region Placing
        /// <summary>
        /// The reset point nearest to pos that keeps away from the others (the nearest one when none does);
        /// W is the heading: the robot's own (bKeepHeading) or the reset point's.
        /// </summary>
        public xna.Vector4 FindNearestResetPoint(xna.Vector3 pos, xna.Vector3 rot, List<xna.Vector3> others, bool bKeepHeading)
        {
            // Throws when the field has no reset points.
            xna.Vector4 best = field_info.ResetPoints[0];
            float bestDis = float.MaxValue;
            bool bestFree = false;
            foreach (xna.Vector4 p in field_info.ResetPoints)
            {
                bool free = IsFree(p.X, p.Z, others);
                float dis = Dis(pos.X, pos.Z, p.X, p.Z);
                // A free point beats every blocked one; among equals the nearer wins, and a tie
                // keeps the earlier.
                if ((free && !bestFree) || (free == bestFree && dis < bestDis))
                {
                    best = p; bestDis = dis; bestFree = free;
                }
            }
            return new xna.Vector4(best.X, pos.Y, best.Z, bKeepHeading ? rot.Y : best.W);
        }

        /// <summary>The point nearest to pos (2 cm grid) where a robot is inside the field, off obstacles and away from the others.</summary>
        public xna.Vector3 FindNearestPoint_ForPlacing(xna.Vector3 pos, List<xna.Vector3> others)
        {
            xna.Vector3 best = pos;
            float bestDis = float.MaxValue;
            // The 0.1 m margin keeps IsFree's probes, 0.1 m out, on the field. pos comes back
            // unchanged when no grid point is free.
            float hx = field_info.Dimension.X / 2 - 0.1f, hz = field_info.Dimension.Y / 2 - 0.1f;
            for (float x = -hx; x <= hx; x += 0.02f)
                for (float z = -hz; z <= hz; z += 0.02f)
                {
                    float dis = Dis(pos.X, pos.Z, x, z);
                    if (dis < bestDis && IsFree(x, z, others))
                    {
                        best = new xna.Vector3(x, pos.Y, z); bestDis = dis;
                    }
                }
            return best;
        }

        /// <summary>
        /// Others closer than KeepAway, then eight probes 0.1 m out at 45 degree steps, then the
        /// centre; null others checks obstacles only.
        /// </summary>
        bool IsFree(float x, float z, List<xna.Vector3> others)
        {
            if (others != null)
                foreach (xna.Vector3 o in others)
                    if (Dis(x, z, o.X, o.Z) < KeepAway) return false;
            for (int a = 0; a < 360; a += 45)
                if (IsObstacle(x + 0.1f * (float)Math.Sin(a * Math.PI / 180), z + 0.1f * (float)Math.Cos(a * Math.PI / 180))) return false;
            return !IsObstacle(x, z);
        }

        static float Dis(float x1, float z1, float x2, float z2)
        {
            return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (z1 - z2) * (z1 - z2));
        }
        #endregion

        #region Super objects
        /// <summary>A place for a super object, with its position in centimetres from the field's left (PX, PZ) and bottom (px) edges.</summary>
        public xna.Vector3 GetSuperGemPos_Primary(out int PX, out int PZ, out int px)
        {
            xna.Vector3 pos = GetSuperGemPos_Secondary();
            // Both PX and PZ come from x, which grows leftward, so x = Dimension.X / 2 gives 0: on
            // a 2.4 m field x = 0.6 gives (1.2 - 0.6) * 100 = 60. px counts likewise from z =
            // -Dimension.Y / 2. The casts truncate toward zero.
            PX = PZ = (int)((field_info.Dimension.X / 2 - pos.X) * 100);
            px = (int)((pos.Z + field_info.Dimension.Y / 2) * 100);
            return pos;
        }

        /// <summary>One of the field's super object places, chosen at random.</summary>
        public xna.Vector3 GetSuperGemPos_Secondary()
        {
            // With no places, Next(0) gives 0 and the indexer throws.
            return field_info.SuperGemPoses[rnd.Next(field_info.SuperGemPoses.Count)];
        }
        #endregion

        /// <summary>A picture read once into memory, so the frame thread and the window may both read it.</summary>
        class MapPicture
        {
            readonly int W, H;
            readonly int[] argb;

            public MapPicture(string file)
            {
                // The bytes are read first so the file is not held open while the picture is in
                // use.
                using (Bitmap b = new Bitmap(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(file))))
                {
                    W = b.Width; H = b.Height;
                    argb = new int[W * H];
                    // LockBits converts any source format to 32-bit ARGB, so each int equals
                    // Color.ToArgb of its pixel; each row starts Stride bytes after the one
                    // before.
                    BitmapData d = b.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    for (int y = 0; y < H; y++)
                        Marshal.Copy(d.Scan0 + y * d.Stride, argb, y * W, W);
                    b.UnlockBits(d);
                }
            }

            public int Pixel(FieldDesigner f, float x, float z)
            {
                // x = +Dimension.X / 2 maps to column 0. On a 60 px, 2.4 m picture x = 0.6 gives
                // (0.5 - 0.25) * 60 = 15.
                int px = (int)((0.5f - x / f.field_info.Dimension.X) * W);
                int py = (int)((0.5f - z / f.field_info.Dimension.Y) * H);
                // -1 is 0xFFFFFFFF, opaque white, so nothing off the picture is marked.
                if (px < 0 || py < 0 || px >= W || py >= H) return -1;
                return argb[py * W + px];
            }

            public bool Marked(FieldDesigner f, float x, float z)
            {
                Color c = Color.FromArgb(Pixel(f, x, z));
                // Marked when the channels' mean is below 128; mid grey 128, 128, 128 sums to 384
                // and is not. Alpha is ignored.
                return c.R + c.G + c.B < 384;
            }
        }
    }
}
