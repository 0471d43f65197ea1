// Stands in for Farseer Physics 3.5 (served by no registry): the revolute joint.
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// Pins an anchor point of body A to an anchor point of body B, and with LimitEnabled keeps
    /// the angle of B relative to A (zero as built) between LowerLimit and UpperLimit.
    /// </summary>
    public class RevoluteJoint
    {
        private readonly Body bodyA, bodyB;
        private readonly Vector2 localAnchorA, localAnchorB;
        private readonly float referenceAngle;

        /// <summary>The anchors are in world coordinates when useWorldCoordinates is true, else in each body's own.</summary>
        public RevoluteJoint(Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates = false)
        {
            this.bodyA = bodyA;
            this.bodyB = bodyB;
            localAnchorA = useWorldCoordinates ? Body.Rotate(anchorA - bodyA.Position, -bodyA.Rotation) : anchorA;
            localAnchorB = useWorldCoordinates ? Body.Rotate(anchorB - bodyB.Position, -bodyB.Rotation) : anchorB;
            referenceAngle = bodyB.Rotation - bodyA.Rotation;
            Enabled = true;
        }

        public bool Enabled { get; set; }

        public bool LimitEnabled { get; set; }

        public float LowerLimit { get; set; }

        public float UpperLimit { get; set; }

        /// <summary>One projection of the angle limit and the anchor; skipped while either body is off.</summary>
        internal void Solve()
        {
            if (!Enabled || !bodyA.Active || !bodyB.Active || (!bodyA.Moves && !bodyB.Moves))
                return;

            float angle = bodyB.Rotation - bodyA.Rotation - referenceAngle;
            float error = angle < LowerLimit ? angle - LowerLimit : angle > UpperLimit ? angle - UpperLimit : 0;
            float w = bodyA.InvInertia + bodyB.InvInertia;
            if (LimitEnabled && error != 0 && w > 0)
            {
                bodyA.Rotation += bodyA.InvInertia * error / w;
                bodyB.Rotation -= bodyB.InvInertia * error / w;
            }

            Vector2 rA = Body.Rotate(localAnchorA, bodyA.Rotation), rB = Body.Rotate(localAnchorB, bodyB.Rotation);
            Vector2 gap = bodyB.Position + rB - bodyA.Position - rA;
            float length = gap.Length();
            if (length < 1e-9f)
                return;
            Vector2 n = gap / length;
            w = ContactPoint.Weight(bodyA, rA, n) + ContactPoint.Weight(bodyB, rB, n);
            ContactPoint.Apply(bodyA, bodyB, rA, rB, n * (length / w), false);
        }
    }
}
