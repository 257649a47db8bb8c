/*
 * Wraps one field as a simulation entity. The constructor turns the MRDS position into an XNA
 * vector and, only when the design names a floor picture, builds a second entity at that same
 * position textured with the picture. Update counts frames in iUpdateCount.
 */
using Microsoft.Robotics.Simulation.Engine;
using pm = Microsoft.Robotics.PhysicalModel;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Map
{
    /// <summary>The field as an entity of the simulation: its floor picture, placed at the field's position.</summary>
    public class TreasureHuntField : VisualEntity
    {
        public enum FieldType
        {
            TreasureHunt,
            TreasureHunt_M2015
        }

        public FieldType Type;
        public VisualEntity backPicEn;
        public int iUpdateCount;

        public TreasureHuntField(FieldType type, ZALVETIA.Rescue.Lib.FieldInfo info, pm.Vector3 position)
        {
            Type = type;
            Position = new xna.Vector3(position.X, position.Y, position.Z);
            // Without a floor picture backPicEn stays null.
            if (info.BackGroundPic != null)
            {
                backPicEn = new VisualEntity { Position = Position };
                backPicEn.State.Assets.DefaultTexture = info.BackGroundPic;
            }
        }

        public override void Update(FrameUpdate update)
        {
            base.Update(update);
            iUpdateCount++;
        }
    }
}
