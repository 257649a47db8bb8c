/*
 * A wandering obstacle that starts at a random free point of a field and is restored there by
 * ResetPose. Each Move call tries a 1 cm step along its yaw. Blocked refuses that step when it
 * would go near the field edge, onto an obstacle, or closer to another entity of the shared list.
 * A refused step leaves the position as it is and turns the agent instead. Some other code must
 * call Move repeatedly, because the agent does not move on its own.
 */
using System;
using System.Collections.Generic;
using Microsoft.Robotics.Simulation.Engine;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>
    /// A moving agent of World 2: each Move it goes 1 cm ahead, and turns away instead when that would take it
    /// off the field, onto an obstacle or nearer to another moving object (a robot or an agent).
    /// </summary>
    public class IAgent : VisualEntity
    {
        /// <summary>
        /// Step is the distance in metres per Move. Near is the radius in metres inside which
        /// coming closer to another entity counts as blocked.
        /// </summary>
        const float Step = 0.01f, Near = 0.25f;

        readonly FieldDesigner field;
        readonly Random rnd;
        /// <summary>
        /// These are world coordinates fixed at construction, so ResetPose always returns the agent
        /// to the same place and heading.
        /// </summary>
        readonly xna.Vector3 startPos;
        readonly float startYaw;
        /// <summary>
        /// The list is held by reference, so later changes to it are seen here. It may contain this
        /// agent, which Blocked skips.
        /// </summary>
        List<VisualEntity> movingObjs;

        public IAgent(string objFile, FieldDesigner field, List<VisualEntity> ens)
        {
            this.field = field;
            movingObjs = ens;
            State.Assets.Mesh = objFile;
            // The seed mixes in the list size, so agents created within the same tick, each after
            // one more entity was added, still get different random sequences.
            rnd = new Random(Environment.TickCount + 7919 * ens.Count);
            var others = new List<xna.Vector3>();
            // The other entities are converted to field-local x/z with y set to 0, matching the
            // wanted point below.
            foreach (VisualEntity e in ens)
                others.Add(new xna.Vector3(e.Position.X - field.Position.X, 0, e.Position.Z - field.Position.Z));
            // x and z are drawn uniformly from minus half to plus half of the field's Dimension.X
            // and Dimension.Y, measured about the field centre.
            xna.Vector3 wanted = new xna.Vector3((float)(rnd.NextDouble() - 0.5) * field.field_info.Dimension.X, 0.02f,
                                                 (float)(rnd.NextDouble() - 0.5) * field.field_info.Dimension.Y);
            // The placed point is treated as field-local; adding the field's x and z converts it
            // back to world coordinates.
            startPos = field.FindNearestPoint_ForPlacing(wanted, others) + new xna.Vector3(field.Position.X, 0, field.Position.Z);
            // The yaw is a whole number of degrees from 0 to 359.
            startYaw = rnd.Next(360);
            ResetPose();
        }

        public void SetMovingObjs(List<VisualEntity> ens)
        {
            movingObjs = ens;
        }

        public void ResetPose()
        {
            Position = startPos;
            Rotation = new xna.Vector3(0, startYaw, 0);
        }

        public void Move()
        {
            // The yaw is converted from degrees to radians. Yaw 0 steps along +Z and yaw 90 along
            // +X.
            double a = Rotation.Y * Math.PI / 180;
            xna.Vector3 next = Position + new xna.Vector3((float)(Step * Math.Sin(a)), 0, (float)(Step * Math.Cos(a)));
            if (Blocked(next))
                Rotation = new xna.Vector3(0, (Rotation.Y + 90 + rnd.Next(180)) % 360, 0);
            else
                Position = next;
        }

        bool Blocked(xna.Vector3 next)
        {
            float x = next.X - field.Position.X, z = next.Z - field.Position.Z;
            // A 0.1 m margin is kept from each edge. On a field 2.4 m wide, a step is blocked once
            // |x| exceeds 1.1.
            if (Math.Abs(x) > field.field_info.Dimension.X / 2 - 0.1f || Math.Abs(z) > field.field_info.Dimension.Y / 2 - 0.1f) return true;
            if (field.IsObstacle(x, z)) return true;
            foreach (VisualEntity e in movingObjs)
            {
                if (e == this || e == null) continue;
                float d = xna.Vector3.Distance(e.Position, next);
                // A step is blocked only when it is inside Near and also brings the agent closer,
                // so an agent already near something can still move away from it.
                if (d < Near && d < xna.Vector3.Distance(e.Position, Position)) return true;
            }
            return false;
        }
    }
}
