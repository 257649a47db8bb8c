// Stand-in for Microsoft.Robotics.PhysicalModel (MRDS): the value types the simulator builds shapes with.
namespace Microsoft.Robotics.PhysicalModel
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    /// <summary>
    /// Holds Position only here; the MRDS Pose also holds an Orientation quaternion.
    /// </summary>
    public struct Pose
    {
        public Vector3 Position;

        public Pose(Vector3 position) { Position = position; }
    }

    public class BoxShapeProperties
    {
        public float Mass;
        public Pose LocalPose;
        public Vector3 Dimensions;
        public Vector4 DiffuseColor { get; set; }

        public BoxShapeProperties(float mass, Pose localPose, Vector3 dimensions)
        {
            Mass = mass;
            LocalPose = localPose;
            Dimensions = dimensions;
        }
    }
}
