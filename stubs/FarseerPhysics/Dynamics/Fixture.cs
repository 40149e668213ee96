// Stand-in for Farseer Physics 3: a shape attached to a body, with its material and filter.
using System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    /// <summary>Collision filter bits; two fixtures meet when each one's CollidesWith holds the
    /// other's CollisionCategories.</summary>
    [Flags]
    public enum CollisionCategory
    {
        None = 0,
        All = int.MaxValue,
        Cat1 = 1 << 0,
        Cat10 = 1 << 9,
        Cat11 = 1 << 10,
        Cat20 = 1 << 19,
        Cat30 = 1 << 29,
    }

    /// <summary>Called when two fixtures start touching, first with fixtureA as the fixture it
    /// belongs to; returning false lets the pair pass through each other while they touch.</summary>
    public delegate bool CollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public class Fixture
    {
        private static int nextId;
        internal readonly int id = nextId++;
        internal readonly float density;

        internal Fixture(Body body, Shape shape, float density)
        {
            Body = body;
            Shape = shape;
            this.density = density;
            Friction = 0.2f;
            CollisionCategories = CollisionCategory.Cat1;
            CollidesWith = CollisionCategory.All;
        }

        public Body Body { get; private set; }
        public Shape Shape { get; private set; }

        public float Friction { get; set; }
        public float Restitution { get; set; }
        public CollisionCategory CollisionCategories { get; set; }
        public CollisionCategory CollidesWith { get; set; }
        public object UserData { get; set; }
        public CollisionEventHandler OnCollision { get; set; }
    }
}
