// Stand-in for Farseer Physics 3: vector helpers.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    public static class MathUtils
    {
        /// <summary>Maps a point from the transform's local frame to the world.</summary>
        public static Vector2 Multiply(ref Transform T, Vector2 v)
        {
            return T.Position + Multiply(ref T.R, v);
        }

        internal static Vector2 Multiply(ref Mat22 A, Vector2 v)
        {
            return new Vector2(A.col1.X * v.X + A.col2.X * v.Y, A.col1.Y * v.X + A.col2.Y * v.Y);
        }

        internal static Vector2 MultiplyT(ref Mat22 A, Vector2 v)
        {
            return new Vector2(Vector2.Dot(v, A.col1), Vector2.Dot(v, A.col2));
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        /// <summary>Angular velocity s crossed with r: the velocity of point r.</summary>
        internal static Vector2 Cross(float s, Vector2 r)
        {
            return new Vector2(-s * r.Y, s * r.X);
        }

        internal static float Clamp(float a, float low, float high)
        {
            return a < low ? low : (a > high ? high : a);
        }

        /// <summary>Solves the symmetric 2x2 system [a11 a12; a12 a22] x = b.</summary>
        internal static Vector2 Solve22(float a11, float a12, float a22, Vector2 b)
        {
            float det = a11 * a22 - a12 * a12;
            if (det != 0.0f)
                det = 1.0f / det;
            return new Vector2(det * (a22 * b.X - a12 * b.Y), det * (a11 * b.Y - a12 * b.X));
        }
    }
}
