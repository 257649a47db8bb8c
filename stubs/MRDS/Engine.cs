// Stand-in for Microsoft.Robotics.Simulation.Engine (MRDS): entities and the engine that runs them.
// SimulationEngine.GlobalInstancePort.Insert registers an entity; a frame thread calls its Initialize
// once and then Update about every 20 ms with the elapsed time.
using System.Collections.Generic;
using System.Threading;
using pm = Microsoft.Robotics.PhysicalModel;
using xna = Microsoft.Xna.Framework;

namespace Microsoft.Robotics.Simulation.Engine
{
    public enum VisualEntityProperties
    {
        None = 0,
        PhysicsOnly = 1
    }

    public class FrameUpdate
    {
        /// <summary>Seconds since the previous frame.</summary>
        public double ElapsedTime;
    }

    public class VisualEntity
    {
        public EntityState State { get; set; } = new EntityState();
        public xna.Vector3 Position { get; set; }
        public xna.Vector3 Rotation { get; set; }
        public pm.Vector3 MeshRotation { get; set; }
        public pm.Vector3 MeshScale { get; set; }
        public VisualEntityProperties Flags { get; set; }

        /// <summary>
        /// This stub leaves Initialize empty and takes no arguments. In MRDS, an entity's
        /// Initialize receives the graphics device and physics engine and loads its mesh and
        /// physics.
        /// </summary>
        public virtual void Initialize() { }

        public virtual void Update(FrameUpdate update) { }
    }

    public class TriangleMeshEnvironmentEntity : VisualEntity
    {
        /// <summary>
        /// The material argument is ignored here. MRDS uses it for the physics of the mesh.
        /// </summary>
        public TriangleMeshEnvironmentEntity(pm.Vector3 position, string mesh, object material)
        {
            Position = new xna.Vector3(position.X, position.Y, position.Z);
            State.Assets.Mesh = mesh;
        }
    }

    public class SingleShapeEntity : VisualEntity
    {
        public Physics.BoxShape BoxShape;

        /// <summary>
        /// This stub only stores the box shape, whereas MRDS builds a physics shape from it.
        /// </summary>
        public SingleShapeEntity(Physics.BoxShape shape, pm.Vector3 position)
        {
            BoxShape = shape;
            Position = new xna.Vector3(position.X, position.Y, position.Z);
        }
    }

    /// <summary>Where the viewer looks from and at.</summary>
    public class CameraView
    {
        public xna.Vector3 EyePosition;
        public xna.Vector3 LookAtPoint;
    }

    public class SimulationEnginePort
    {
        public void Insert(VisualEntity entity)
        {
            SimulationEngine.Start();
            lock (SimulationEngine.entities) SimulationEngine.entities.Add(entity);
        }

        public void Update(CameraView view)
        {
            SimulationEngine.Camera = view;
        }
    }

    public static class SimulationEngine
    {
        public static readonly SimulationEnginePort GlobalInstancePort = new SimulationEnginePort();
        public static CameraView Camera;

        internal static readonly List<VisualEntity> entities = new List<VisualEntity>();
        static Thread frameThread;

        /// <summary>Starts the frame thread once.</summary>
        public static void Start()
        {
            lock (entities)
            {
                if (frameThread != null) return;
                frameThread = new Thread(Run) { IsBackground = true, Name = "Simulation frames" };
                frameThread.Start();
            }
        }

        static void Run()
        {
            var initialized = new HashSet<VisualEntity>();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            while (true)
            {
                VisualEntity[] now;
                lock (entities) now = entities.ToArray();
                double t = watch.Elapsed.TotalSeconds;
                var frame = new FrameUpdate { ElapsedTime = t - last };
                last = t;
                foreach (VisualEntity e in now)
                {
                    try
                    {
                        if (initialized.Add(e)) e.Initialize();
                        e.Update(frame);
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.Error.WriteLine(e.State.Name + ": " + ex.Message);
                    }
                }
                Thread.Sleep(20);
            }
        }
    }
}
