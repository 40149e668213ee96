// Stand-in for Farseer Physics 3: makes joints and adds them to the world.
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Factories
{
    public static class JointFactory
    {
        /// <summary>Pins the bodies together at an anchor given in body B's frame.</summary>
        public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 localAnchorB)
        {
            RevoluteJoint joint = new RevoluteJoint(bodyA, bodyB, localAnchorB);
            world.joints.Add(joint);
            return joint;
        }

        /// <summary>Keeps two anchors, each in its body's frame, at their present distance.</summary>
        public static DistanceJoint CreateDistanceJoint(World world, Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB)
        {
            DistanceJoint joint = new DistanceJoint(bodyA, bodyB, localAnchorA, localAnchorB);
            world.joints.Add(joint);
            return joint;
        }
    }
}
