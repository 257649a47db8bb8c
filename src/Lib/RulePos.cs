using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>World positions of a robot's left and right colour sensors.</summary>
    public class RulePos
    {
        public xna.Vector3 Left_CS_Pos;
        public xna.Vector3 Right_CS_Pos;
    }
}
