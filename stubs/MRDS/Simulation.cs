// Stand-in for Microsoft.Robotics.Simulation (MRDS): entity state and shapes. No renderer and no physics
// solver: meshes and textures are names, and an entity moves itself in its own Update.
namespace Microsoft.Robotics.Simulation
{
    public class RenderingAssets
    {
        public string Mesh { get; set; }
        public string DefaultTexture { get; set; }
    }

    public class EntityState
    {
        public string Name { get; set; }
        public Physics.EntitySimulationModifiers Flags { get; set; }
        public RenderingAssets Assets { get; set; } = new RenderingAssets();
    }
}

namespace Microsoft.Robotics.Simulation.Physics
{
    public enum EntitySimulationModifiers
    {
        None = 0,
        Kinematic = 1
    }

    public class BoxShape
    {
        public Microsoft.Robotics.PhysicalModel.BoxShapeProperties BoxState;

        public BoxShape(Microsoft.Robotics.PhysicalModel.BoxShapeProperties properties) { BoxState = properties; }
    }
}
