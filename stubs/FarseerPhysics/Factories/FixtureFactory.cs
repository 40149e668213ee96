// Stand-in for Farseer Physics 3: makes fixtures, and bodies for them when none is given.
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class FixtureFactory
    {
        /// <summary>With no body, a new dynamic body at position with the circle centred on it;
        /// with a body, the circle joins it, offset by position.</summary>
        public static Fixture CreateCircle(World world, float radius, float density, Vector2 position, Body body)
        {
            Vector2 offset = body == null ? Vector2.Zero : position;
            return Attach(world, body, position, new CircleShape(radius, offset), density);
        }

        /// <summary>With no body, a new dynamic body at position with the rectangle centred on it;
        /// with a body, the rectangle joins it, centred at position.</summary>
        public static Fixture CreateRectangle(World world, float width, float height, float density, Vector2 position, Body body)
        {
            Vector2 offset = body == null ? Vector2.Zero : position;
            float hx = width * 0.5f;
            float hy = height * 0.5f;
            Vertices vertices = new Vertices();
            vertices.Add(offset + new Vector2(-hx, -hy));
            vertices.Add(offset + new Vector2(hx, -hy));
            vertices.Add(offset + new Vector2(hx, hy));
            vertices.Add(offset + new Vector2(-hx, hy));
            return Attach(world, body, position, new PolygonShape(vertices), density);
        }

        /// <summary>A convex polygon; with no body, a new dynamic body at the origin keeps the
        /// vertices as they are.</summary>
        public static Fixture CreatePolygon(World world, Vertices vertices, float density, Body body)
        {
            Vertices copy = new Vertices();
            copy.AddRange(vertices);
            return Attach(world, body, Vector2.Zero, new PolygonShape(copy), density);
        }

        private static Fixture Attach(World world, Body body, Vector2 bodyPosition, Shape shape, float density)
        {
            if (body == null)
            {
                body = new Body(bodyPosition);
                world.bodies.Add(body);
            }
            Fixture fixture = new Fixture(body, shape, density);
            body.FixtureList.Add(fixture);
            body.ResetMass();
            return fixture;
        }
    }
}
