// Stand-in for Farseer Physics 3: the world that holds and steps the bodies.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        private readonly Vector2 gravity;
        internal readonly List<Body> bodies = new List<Body>();
        internal readonly List<Joint> joints = new List<Joint>();
        // Touching pairs, keyed by their fixtures' ids.
        private Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        public World(Vector2 gravity)
        {
            this.gravity = gravity;
        }

        /// <summary>Removes the body and every joint attached to it.</summary>
        public void RemoveBody(Body body)
        {
            bodies.Remove(body);
            joints.RemoveAll(j => j.bodyA == body || j.bodyB == body);
        }

        public void RemoveJoint(Joint joint)
        {
            joints.Remove(joint);
        }

        /// <summary>Advances the world by dt seconds.</summary>
        public void Step(float dt)
        {
            // A step of zero or less does nothing here, whereas Farseer still updates contacts and
            // skips only the solve.
            if (dt <= 0.0f)
                return;

            List<Contact> active = FindContacts();
            Joint[] stepJoints = joints.ToArray();

            // Contacts are prepared before gravity and damping are added, while Farseer prepares
            // them after it integrates velocities.
            foreach (Contact contact in active)
                contact.InitVelocityConstraints(dt);

            foreach (Body body in bodies)
            {
                if (body.BodyType != BodyType.Dynamic)
                    continue;
                if (!body.IgnoreGravity)
                    body.linearVelocity += gravity * dt;
                body.linearVelocity *= 1.0f / (1.0f + dt * body.LinearDamping);
                body.angularVelocity *= 1.0f / (1.0f + dt * body.AngularDamping);
            }

            foreach (Joint joint in stepJoints)
                joint.InitVelocityConstraints(dt);
            foreach (Contact contact in active)
                contact.WarmStart();

            for (int i = 0; i < Settings.VelocityIterations; ++i)
            {
                foreach (Joint joint in stepJoints)
                    joint.SolveVelocityConstraints();
                foreach (Contact contact in active)
                    contact.SolveVelocityConstraints();
            }

            // Bodies move by their full velocity with no per-step cap, no continuous collision and
            // no sleeping, all of which Farseer has.
            foreach (Body body in bodies)
            {
                if (body.BodyType == BodyType.Static)
                    continue;
                body.center += body.linearVelocity * dt;
                body.angle += body.angularVelocity * dt;
                body.SynchronizeOrigin();
            }

            for (int i = 0; i < Settings.PositionIterations; ++i)
            {
                foreach (Joint joint in stepJoints)
                    joint.SolvePositionConstraints();
                foreach (Contact contact in active)
                    contact.SolvePositionConstraints();
            }
        }

        // Finds the touching pairs. A pair that starts touching calls both fixtures' OnCollision;
        // if either returns false the pair is not resolved while it keeps touching.
        private List<Contact> FindContacts()
        {
            List<Fixture> fixtures = new List<Fixture>();
            List<Vector2> mins = new List<Vector2>();
            List<Vector2> maxs = new List<Vector2>();
            foreach (Body body in bodies)
            {
                Transform xf;
                body.GetTransform(out xf);
                foreach (Fixture fixture in body.FixtureList)
                {
                    Vector2 min, max;
                    fixture.Shape.ComputeAabb(ref xf, out min, out max);
                    fixtures.Add(fixture);
                    mins.Add(min - new Vector2(Settings.LinearSlop, Settings.LinearSlop));
                    maxs.Add(max + new Vector2(Settings.LinearSlop, Settings.LinearSlop));
                }
            }

            Dictionary<long, Contact> touching = new Dictionary<long, Contact>();
            List<Contact> active = new List<Contact>();
            // Every fixture pair is tested directly here, not through a broad-phase tree as in
            // Farseer.
            for (int i = 0; i < fixtures.Count; ++i)
            {
                for (int j = i + 1; j < fixtures.Count; ++j)
                {
                    if (mins[i].X > maxs[j].X || mins[j].X > maxs[i].X || mins[i].Y > maxs[j].Y || mins[j].Y > maxs[i].Y)
                        continue;

                    Fixture a = fixtures[i];
                    Fixture b = fixtures[j];
                    if (a.id > b.id)
                    {
                        a = fixtures[j];
                        b = fixtures[i];
                    }
                    if (!ShouldCollide(a, b))
                        continue;

                    Manifold manifold = new Manifold();
                    Narrowphase.Collide(a, b, manifold);
                    if (manifold.PointCount == 0)
                        continue;

                    long key = ((long)a.id << 32) | (uint)b.id;
                    Contact contact;
                    if (contacts.TryGetValue(key, out contact))
                    {
                        contact.Update(manifold);
                    }
                    else
                    {
                        contact = new Contact(a, b, manifold);
                        if (a.OnCollision != null)
                            contact.enabled &= a.OnCollision(a, b, contact);
                        if (b.OnCollision != null)
                            contact.enabled &= b.OnCollision(b, a, contact);
                    }
                    touching[key] = contact;
                    if (contact.enabled)
                        active.Add(contact);
                }
            }
            contacts = touching;
            return active;
        }

        private bool ShouldCollide(Fixture a, Fixture b)
        {
            Body bodyA = a.Body;
            Body bodyB = b.Body;
            if (bodyA == bodyB)
                return false;
            if (bodyA.BodyType != BodyType.Dynamic && bodyB.BodyType != BodyType.Dynamic)
                return false;
            if ((a.CollidesWith & b.CollisionCategories) == 0 || (b.CollidesWith & a.CollisionCategories) == 0)
                return false;
            // Any joint between the two bodies stops their collision here, while Farseer does so
            // only when the joint's CollideConnected is false.
            foreach (Joint joint in joints)
            {
                if ((joint.bodyA == bodyA && joint.bodyB == bodyB) || (joint.bodyA == bodyB && joint.bodyB == bodyA))
                    return false;
            }
            return true;
        }
    }
}
