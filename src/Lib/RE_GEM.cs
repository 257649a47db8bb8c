using System.Collections.Generic;
using Microsoft.Robotics.Simulation.Engine;
using pm = Microsoft.Robotics.PhysicalModel;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>An object of the game in the simulation; the robots' colour sensors see every one made.</summary>
    public class RE_GEM : VisualEntity
    {
        public static readonly List<RE_GEM> All = new List<RE_GEM>();

        public GemType Type;

        public RE_GEM(pm.Vector3 position, GemType type, string mesh)
        {
            Type = type;
            Position = new xna.Vector3(position.X, position.Y, position.Z);
            State.Assets.Mesh = mesh;
            lock (All) All.Add(this);
        }

        public void SetPose(xna.Vector3 position)
        {
            Position = position;
        }
    }
}
