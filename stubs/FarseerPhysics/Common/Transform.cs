// Stand-in for Farseer Physics 3: rotation matrix and body transform.
using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>2x2 matrix stored by columns; a rotation by angle a has col1 = (cos a, sin a).</summary>
    public struct Mat22
    {
        public Vector2 col1;
        public Vector2 col2;

        internal Mat22(float angle)
        {
            float c = (float)Math.Cos(angle);
            float s = (float)Math.Sin(angle);
            col1 = new Vector2(c, s);
            col2 = new Vector2(-s, c);
        }
    }

    /// <summary>A body's origin and rotation: world = Position + R * local.</summary>
    public struct Transform
    {
        public Vector2 Position;
        public Mat22 R;

        internal Transform(Vector2 position, float angle)
        {
            Position = position;
            R = new Mat22(angle);
        }
    }
}
