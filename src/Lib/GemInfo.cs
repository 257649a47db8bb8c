namespace ZALVETIA.Rescue.Lib
{
    /// <summary>A place of an object on a field, in field-local metres.</summary>
    public class GemInfo
    {
        public float x, z;
        public GemType type;
    }
}
