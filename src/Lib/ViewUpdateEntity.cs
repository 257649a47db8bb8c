/*
 * UpdateCameraView looks up FieldID in FieldDesigner.Loaded and returns without change when that
 * entry is null. Otherwise it aims the camera at the field's position from 1.5 m back along -z.
 * The camera sits 3 m up for the FOV8 view and 2 m up for any other Category.
 */
using Microsoft.Robotics.Simulation.Engine;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>Keeps the simulation's camera over the field the window shows (1: field A, 2: field B).</summary>
    public class ViewUpdateEntity : VisualEntity
    {
        public int FieldID { get; set; } = 1;
        public Communication.AroundView Category { get; set; }

        public void UpdateCameraView()
        {
            FieldDesigner field = FieldDesigner.Loaded[FieldID];
            if (field == null) return;
            xna.Vector3 center = new xna.Vector3(field.Position.X, field.Position.Y, field.Position.Z);
            SimulationEngine.GlobalInstancePort.Update(new CameraView
            {
                LookAtPoint = center,
                EyePosition = center + new xna.Vector3(0, Category == Communication.AroundView.FOV8 ? 3 : 2, -1.5f)
            });
        }
    }
}
