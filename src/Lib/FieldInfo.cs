using System.Collections.Generic;
using System.Drawing;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>What a field design holds, in field-local metres; the W of a point is its yaw in degrees.</summary>
    public class FieldInfo
    {
        public string BackGroundPic;
        public PointF Dimension;
        public int MaxLoadGem;
        public List<GemInfo> all_gem = new List<GemInfo>();
        public xna.Vector4 StartPoint_BlueA, StartPoint_RedA;
        public xna.Vector4[] TeleportBlue = new xna.Vector4[0], TeleportRed = new xna.Vector4[0];
        public List<xna.Vector4> ResetPoints = new List<xna.Vector4>();
        public List<xna.Vector3> SuperGemPoses = new List<xna.Vector3>();
        public List<RectangleF> BlindAreas = new List<RectangleF>();
    }
}
