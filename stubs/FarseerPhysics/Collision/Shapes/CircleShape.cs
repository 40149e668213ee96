// Stand-in for Farseer Physics 3: circle shape.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Collision.Shapes
{
    public class CircleShape : Shape
    {
        internal readonly float radius;

        /// <summary>
        /// This constructor is internal here, so code outside the assembly cannot build a circle
        /// directly; Farseer's CircleShape constructor is public.
        /// </summary>
        internal CircleShape(float radius, Vector2 position)
        {
            this.radius = radius;
            Position = position;
        }

        /// <summary>Centre in the body's frame.</summary>
        public Vector2 Position { get; private set; }

        internal override void ComputeMass(float density, out float mass, out Vector2 center, out float inertia)
        {
            mass = density * (float)Math.PI * radius * radius;
            center = Position;
            inertia = mass * (0.5f * radius * radius + Position.LengthSquared());
        }

        internal override void ComputeAabb(ref Transform xf, out Vector2 min, out Vector2 max)
        {
            Vector2 c = MathUtils.Multiply(ref xf, Position);
            min = new Vector2(c.X - radius, c.Y - radius);
            max = new Vector2(c.X + radius, c.Y + radius);
        }
    }
}
