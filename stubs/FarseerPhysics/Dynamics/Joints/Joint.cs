// Stand-in for Farseer Physics 3: base of the joints.
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Dynamics.Joints
{
    public abstract class Joint
    {
        internal Body bodyA, bodyB;

        internal Joint(Body bodyA, Body bodyB)
        {
            this.bodyA = bodyA;
            this.bodyB = bodyB;
        }

        public abstract Vector2 WorldAnchorA { get; }
        public abstract Vector2 WorldAnchorB { get; }

        /// <summary>Prepares the step and applies last step's impulses.</summary>
        internal abstract void InitVelocityConstraints(float dt);
        internal abstract void SolveVelocityConstraints();
        internal abstract void SolvePositionConstraints();

        /// <summary>A local anchor as an offset from the body's centre of mass, in world axes.</summary>
        internal static Vector2 Arm(Body body, Vector2 localAnchor)
        {
            Mat22 R = new Mat22(body.angle);
            return MathUtils.Multiply(ref R, localAnchor - body.localCenter);
        }
    }
}
