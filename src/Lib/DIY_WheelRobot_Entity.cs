using System;
using Microsoft.Robotics.Simulation.Engine;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>
    /// A robot on two wheels. Its own Update drives it from the wheel speeds: 1 speed unit is 5 mm/s
    /// (times SpeedRatio), the heading is Rotation.Y in degrees, 0 facing +z and growing to the left.
    /// It does not drive into an obstacle of the field it is on.
    /// </summary>
    public class DIY_WheelRobot_Entity : VisualEntity
    {
        public const float SpeedUnit = 0.005f;
        public const float WheelBase = 0.1f;

        public float SpeedRatio = 1.0f;
        protected int LeftSpeed, RightSpeed;
        protected readonly object poseLock = new object();

        public void SetSpeed(int left, int right)
        {
            LeftSpeed = left;
            RightSpeed = right;
        }

        public override void Update(FrameUpdate update)
        {
            base.Update(update);
            lock (poseLock)
            {
                float vl = LeftSpeed * SpeedUnit * SpeedRatio, vr = RightSpeed * SpeedUnit * SpeedRatio;
                // Turn rate (vr - vl) / WheelBase is in rad/s: speeds 0 and 20 give 0.1 m/s, so 1
                // rad/s, about 57.3 degrees a second. The % keeps the sign, so a negative yaw is
                // lifted by 360 when stored.
                double yaw = (Rotation.Y + (vr - vl) / WheelBase * update.ElapsedTime * 180 / Math.PI) % 360;
                double step = (vl + vr) / 2 * update.ElapsedTime;
                xna.Vector3 next = Position + new xna.Vector3((float)(step * Math.Sin(yaw * Math.PI / 180)), 0, (float)(step * Math.Cos(yaw * Math.PI / 180)));
                FieldDesigner field = FieldDesigner.At(next);
                // Off every field nothing blocks; a step into an obstacle is dropped, yet the turn
                // still applies.
                if (field == null || !field.IsObstacle(next.X - field.Position.X, next.Z - field.Position.Z))
                    Position = next;
                Rotation = new xna.Vector3(Rotation.X, (float)(yaw < 0 ? yaw + 360 : yaw), Rotation.Z);
            }
        }
    }
}
