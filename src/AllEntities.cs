/*
 * Bundles references to the view updater, a virtual and a real robot for each color, two field
 * designers with their bitmaps, the environment meshes and the agents into one value.
 */
using System.Collections.Generic;

using Microsoft.Robotics.Simulation.Engine;

namespace ZALVETIA.Rescue
{
    /// <summary>
    /// Being a struct, assigning or passing it copies these references, not the objects they point
    /// to.
    /// </summary>
    public struct AllEntities
    {
        public Lib.ViewUpdateEntity ViewUpdater;

        public Lib.DIY_WheelWithArm_RobotEntity Virtual_Blue;
        public Lib.WheelBot_Real Real_Blue;

        public Lib.DIY_WheelWithArm_RobotEntity Virtual_Red;
        public Lib.WheelBot_Real Real_Red;

        public Microsoft.Robotics.Simulation.Engine.VisualEntity SelectedRobot;

        //Field
        public Lib.FieldDesigner Field1;
        public Lib.FieldDesigner Field2;
        public Lib.FieldDesigner CurField;

        public System.Drawing.Bitmap FieldMap1;
        public System.Drawing.Bitmap FieldMap2;

        public List<TriangleMeshEnvironmentEntity> EnObjs;

        public List<Lib.IAgent> IAgents;
    }
}
