// Stand-in for Farseer Physics 3: base of the collision shapes.
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        /// <summary>Mass, centroid (body frame) and rotational inertia about the body origin.</summary>
        internal abstract void ComputeMass(float density, out float mass, out Vector2 center, out float inertia);

        internal abstract void ComputeAabb(ref Transform xf, out Vector2 min, out Vector2 max);
    }
}
