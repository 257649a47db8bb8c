using System;

namespace ZALVETIA.Rescue.Map
{
    /// <summary>
    /// An object of a field design, in field-local metres: CX, CY across and along the field, CV the height,
    /// Rot the yaw and rX, rZ the tilt in degrees. ObjID is the mesh of a block, the index of a teleport point
    /// or the GemType of a gem; Width and Length are the size of a blind area.
    /// </summary>
    public class FieldObject
    {
        public FieldObjectType ObjType;
        public Guid MyID;
        public int ObjID;
        public float CX, CY, CV;
        public float rX, rZ, Rot;
        public float Width, Length;
    }
}
