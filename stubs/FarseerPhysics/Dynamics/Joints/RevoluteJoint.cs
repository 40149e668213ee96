// Stand-in for Farseer Physics 3: pin joint with an optional motor.
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// This stub has no angle limits, while Farseer's RevoluteJoint can also keep JointAngle
    /// between a lower and an upper limit.
    /// </summary>
    public class RevoluteJoint : Joint
    {
        private readonly Vector2 localAnchorA, localAnchorB;
        private readonly float referenceAngle;
        private Vector2 impulse;
        private float motorImpulse;
        private Vector2 rA, rB;
        private float dt;

        /// <summary>The anchor is given in body B's frame; the bodies' angle difference now is the
        /// zero of JointAngle.</summary>
        internal RevoluteJoint(Body bodyA, Body bodyB, Vector2 localAnchorB)
            : base(bodyA, bodyB)
        {
            this.localAnchorB = localAnchorB;
            localAnchorA = bodyA.GetLocalPoint(bodyB.GetWorldPoint(localAnchorB));
            referenceAngle = bodyB.angle - bodyA.angle;
        }

        public bool MotorEnabled { get; set; }

        /// <summary>Target angular speed of body B relative to body A.</summary>
        public float MotorSpeed { get; set; }

        public float MaxMotorTorque { get; set; }

        public float JointAngle
        {
            get { return bodyB.angle - bodyA.angle - referenceAngle; }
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
            this.dt = dt;
            rA = Arm(bodyA, localAnchorA);
            rB = Arm(bodyB, localAnchorB);
            if (!MotorEnabled)
                motorImpulse = 0.0f;

            // Last step's point and motor impulses are reapplied unscaled here, while Farseer
            // scales them by the ratio of the new dt to the old.
            bodyA.AddImpulse(rA, -impulse);
            bodyB.AddImpulse(rB, impulse);
            bodyA.angularVelocity -= bodyA.invI * motorImpulse;
            bodyB.angularVelocity += bodyB.invI * motorImpulse;
        }

        internal override void SolveVelocityConstraints()
        {
            float invISum = bodyA.invI + bodyB.invI;
            if (MotorEnabled && invISum > 0.0f)
            {
                float Cdot = bodyB.angularVelocity - bodyA.angularVelocity - MotorSpeed;
                float maxImpulse = MaxMotorTorque * dt;
                float total = MathUtils.Clamp(motorImpulse - Cdot / invISum, -maxImpulse, maxImpulse);
                float lambda = total - motorImpulse;
                motorImpulse = total;
                bodyA.angularVelocity -= bodyA.invI * lambda;
                bodyB.angularVelocity += bodyB.invI * lambda;
            }

            Vector2 v = bodyB.linearVelocity + MathUtils.Cross(bodyB.angularVelocity, rB)
                      - bodyA.linearVelocity - MathUtils.Cross(bodyA.angularVelocity, rA);
            Vector2 P = Solve(rA, rB, -v);
            impulse += P;
            bodyA.AddImpulse(rA, -P);
            bodyB.AddImpulse(rB, P);
        }

        internal override void SolvePositionConstraints()
        {
            Vector2 armA = Arm(bodyA, localAnchorA);
            Vector2 armB = Arm(bodyB, localAnchorB);
            Vector2 C = bodyB.center + armB - bodyA.center - armA;
            Vector2 P = Solve(armA, armB, -C);
            bodyA.AddCorrection(armA, -P);
            bodyB.AddCorrection(armB, P);
        }

        // The impulse at both anchors that changes their relative velocity by dv.
        private Vector2 Solve(Vector2 armA, Vector2 armB, Vector2 dv)
        {
            float m = bodyA.invMass + bodyB.invMass;
            float iA = bodyA.invI, iB = bodyB.invI;
            float k11 = m + iA * armA.Y * armA.Y + iB * armB.Y * armB.Y;
            float k12 = -iA * armA.X * armA.Y - iB * armB.X * armB.Y;
            float k22 = m + iA * armA.X * armA.X + iB * armB.X * armB.X;
            return MathUtils.Solve22(k11, k12, k22, dv);
        }
    }
}
