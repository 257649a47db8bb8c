using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>An object of the game: its entity, where it belongs, its points, and where it was first placed.</summary>
    public class AIGemInfo
    {
        public GemType type;
        public ControlForm.FieldID FID;
        public int score;
        public int OriginScore;
        public RE_GEM gem;
        public xna.Vector3 OriginPos;
    }
}
