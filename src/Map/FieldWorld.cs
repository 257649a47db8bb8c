using System.Collections.Generic;

namespace ZALVETIA.Rescue.Map
{
    /// <summary>One field of a map: its size in metres, the most objects a robot may carry, and its objects.</summary>
    public class FieldWorld
    {
        public float Width = 2.4f;
        public float Length = 1.8f;
        public int MaxLoadGem = 6;
        public List<FieldObject> FieldObjects = new List<FieldObject>();
    }
}
