namespace ZALVETIA.Rescue.Lib
{
    /// <summary>An object a robot carries; for a deposit, the super object it makes and the points it adds at once (reward).</summary>
    public class LoadGem
    {
        public GemType type = GemType.Null;
        public int score;
        public int reward;
    }
}
