// Stand-in for Farseer Physics 3: rigid rod between two anchors.
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// This stub's joint is only a rigid rod, while Farseer's DistanceJoint also has Frequency and
    /// DampingRatio to make it springy.
    /// </summary>
    public class DistanceJoint : Joint
    {
        private readonly Vector2 localAnchorA, localAnchorB;
        private readonly float length;
        private float impulse;
        private Vector2 rA, rB, u;
        private float mass;

        /// <summary>Keeps the anchors at the distance they have now.</summary>
        internal DistanceJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB)
            : base(bodyA, bodyB)
        {
            this.localAnchorA = localAnchorA;
            this.localAnchorB = localAnchorB;
            length = (bodyB.GetWorldPoint(localAnchorB) - bodyA.GetWorldPoint(localAnchorA)).Length();
        }

        /// <summary>Re-binding keeps body B's local anchor and the length.</summary>
        public Body BodyB
        {
            get { return bodyB; }
            set
            {
                bodyB = value;
                impulse = 0.0f;
            }
        }

        public override Vector2 WorldAnchorA
        {
            get { return bodyA.GetWorldPoint(localAnchorA); }
        }

        public override Vector2 WorldAnchorB
        {
            get { return bodyB.GetWorldPoint(localAnchorB); }
        }

        internal override void InitVelocityConstraints(float dt)
        {
            Prepare(out rA, out rB, out u, out mass);
            // Last step's impulse is reapplied unscaled here, while Farseer scales it by the ratio
            // of the new dt to the old.
            bodyA.AddImpulse(rA, -impulse * u);
            bodyB.AddImpulse(rB, impulse * u);
        }

        internal override void SolveVelocityConstraints()
        {
            Vector2 v = bodyB.linearVelocity + MathUtils.Cross(bodyB.angularVelocity, rB)
                      - bodyA.linearVelocity - MathUtils.Cross(bodyA.angularVelocity, rA);
            float lambda = -mass * Vector2.Dot(u, v);
            impulse += lambda;
            bodyA.AddImpulse(rA, -lambda * u);
            bodyB.AddImpulse(rB, lambda * u);
        }

        internal override void SolvePositionConstraints()
        {
            Vector2 armA, armB, direction;
            float k;
            float current = Prepare(out armA, out armB, out direction, out k);
            float C = MathUtils.Clamp(current - length, -Settings.MaxLinearCorrection, Settings.MaxLinearCorrection);
            Vector2 P = -k * C * direction;
            bodyA.AddCorrection(armA, -P);
            bodyB.AddCorrection(armB, P);
        }

        // Arms, unit direction from anchor A to anchor B and effective mass along it; returns the
        // current distance.
        private float Prepare(out Vector2 armA, out Vector2 armB, out Vector2 direction, out float k)
        {
            armA = Arm(bodyA, localAnchorA);
            armB = Arm(bodyB, localAnchorB);
            Vector2 d = bodyB.center + armB - bodyA.center - armA;
            float distance = d.Length();
            direction = distance > Settings.LinearSlop ? d / distance : Vector2.Zero;
            float crA = MathUtils.Cross(armA, direction);
            float crB = MathUtils.Cross(armB, direction);
            float inverse = bodyA.invMass + bodyB.invMass + bodyA.invI * crA * crA + bodyB.invI * crB * crB;
            k = inverse > 0.0f ? 1.0f / inverse : 0.0f;
            return distance;
        }
    }
}
