using System.Collections.Generic;

namespace ZALVETIA.Rescue.Map
{
    /// <summary>A map's design (Design\Field.fd): both fields and the mesh files that blocks name by ObjID.</summary>
    public class VirtualEnv
    {
        public FieldWorld World1 = new FieldWorld();
        public FieldWorld World2 = new FieldWorld();
        public List<string> Objects = new List<string>();

        public string GetObj(int id)
        {
            return Objects[id];
        }
    }
}
