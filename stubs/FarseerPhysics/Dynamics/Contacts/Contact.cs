// Stand-in for Farseer Physics 3: a touching pair of fixtures and its impulse solver.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        private static readonly Manifold scratch = new Manifold();

        internal readonly Fixture fixtureA, fixtureB;
        internal Manifold manifold;
        internal bool enabled = true;
        private float friction, restitution;

        internal Contact(Fixture fixtureA, Fixture fixtureB, Manifold manifold)
        {
            this.fixtureA = fixtureA;
            this.fixtureB = fixtureB;
            this.manifold = manifold;
        }

        public void GetWorldManifold(out WorldManifold worldManifold)
        {
            worldManifold.Normal = manifold.Normal;
            worldManifold.Points = new Vector2[2];
            for (int i = 0; i < manifold.PointCount; ++i)
                worldManifold.Points[i] = manifold.Points[i].Point;
        }

        /// <summary>Takes this step's points, keeping the impulses of points where the same
        /// features meet as before.</summary>
        internal void Update(Manifold fresh)
        {
            for (int i = 0; i < fresh.PointCount; ++i)
            {
                for (int j = 0; j < manifold.PointCount; ++j)
                {
                    if (fresh.Points[i].Id == manifold.Points[j].Id)
                    {
                        fresh.Points[i].NormalImpulse = manifold.Points[j].NormalImpulse;
                        fresh.Points[i].TangentImpulse = manifold.Points[j].TangentImpulse;
                    }
                }
            }
            manifold = fresh;
        }

        /// <summary>Runs before gravity is added, so the bounce comes from the speed at which
        /// the bodies met, and bodies at rest do not bounce.</summary>
        internal void InitVelocityConstraints(float dt)
        {
            Body bA = fixtureA.Body;
            Body bB = fixtureB.Body;
            friction = (float)Math.Sqrt(fixtureA.Friction * fixtureB.Friction);
            restitution = Math.Max(fixtureA.Restitution, fixtureB.Restitution);
            Vector2 n = manifold.Normal;
            Vector2 t = new Vector2(n.Y, -n.X);

            for (int i = 0; i < manifold.PointCount; ++i)
            {
                ref ManifoldPoint p = ref manifold.Points[i];
                p.rA = p.Point - bA.center;
                p.rB = p.Point - bB.center;
                p.NormalMass = InverseOf(EffectiveMass(bA, bB, p.rA, p.rB, n));
                p.TangentMass = InverseOf(EffectiveMass(bA, bB, p.rA, p.rB, t));

                float vn = Vector2.Dot(RelativeVelocity(bA, bB, p.rA, p.rB), n);
                p.VelocityBias = 0.0f;
                // A point that is still apart gets a bias of minus its gap over dt in this stub,
                // unlike Farseer, which sets a bias only for restitution.
                if (vn < -Settings.VelocityThreshold)
                    p.VelocityBias = -restitution * vn;
                else if (p.Separation > 0.0f)
                    p.VelocityBias = -p.Separation / dt; // may close the gap, no more
            }
        }

        internal void WarmStart()
        {
            Vector2 n = manifold.Normal;
            Vector2 t = new Vector2(n.Y, -n.X);
            for (int i = 0; i < manifold.PointCount; ++i)
            {
                // Last step's impulses are reapplied as stored here, while Farseer first scales
                // them by the ratio of this step's dt to the last one's.
                ManifoldPoint p = manifold.Points[i];
                Vector2 P = p.NormalImpulse * n + p.TangentImpulse * t;
                fixtureA.Body.AddImpulse(p.rA, -P);
                fixtureB.Body.AddImpulse(p.rB, P);
            }
        }

        internal void SolveVelocityConstraints()
        {
            Body bA = fixtureA.Body;
            Body bB = fixtureB.Body;
            Vector2 n = manifold.Normal;
            Vector2 t = new Vector2(n.Y, -n.X);

            // Friction first, bounded by the current normal impulse.
            for (int i = 0; i < manifold.PointCount; ++i)
            {
                ref ManifoldPoint p = ref manifold.Points[i];
                float vt = Vector2.Dot(RelativeVelocity(bA, bB, p.rA, p.rB), t);
                float maxFriction = friction * p.NormalImpulse;
                float total = MathUtils.Clamp(p.TangentImpulse - p.TangentMass * vt, -maxFriction, maxFriction);
                Vector2 P = (total - p.TangentImpulse) * t;
                p.TangentImpulse = total;
                bA.AddImpulse(p.rA, -P);
                bB.AddImpulse(p.rB, P);
            }

            // The accumulated normal impulse may only push.
            for (int i = 0; i < manifold.PointCount; ++i)
            {
                ref ManifoldPoint p = ref manifold.Points[i];
                float vn = Vector2.Dot(RelativeVelocity(bA, bB, p.rA, p.rB), n);
                float total = Math.Max(p.NormalImpulse - p.NormalMass * (vn - p.VelocityBias), 0.0f);
                Vector2 P = (total - p.NormalImpulse) * n;
                p.NormalImpulse = total;
                bA.AddImpulse(p.rA, -P);
                bB.AddImpulse(p.rB, P);
            }
        }

        /// <summary>Pushes overlapping bodies apart, leaving an overlap of LinearSlop.</summary>
        internal void SolvePositionConstraints()
        {
            Body bA = fixtureA.Body;
            Body bB = fixtureB.Body;
            // Each position iteration runs the narrowphase again into one shared static manifold,
            // unlike Farseer, which corrects from the points found earlier in the step.
            Narrowphase.Collide(fixtureA, fixtureB, scratch);
            Vector2 n = scratch.Normal;

            for (int i = 0; i < scratch.PointCount; ++i)
            {
                ManifoldPoint p = scratch.Points[i];
                Vector2 rA = p.Point - bA.center;
                Vector2 rB = p.Point - bB.center;
                float C = MathUtils.Clamp(Settings.Baumgarte * (p.Separation + Settings.LinearSlop), -Settings.MaxLinearCorrection, 0.0f);
                Vector2 P = -C * InverseOf(EffectiveMass(bA, bB, rA, rB, n)) * n;
                bA.AddCorrection(rA, -P);
                bB.AddCorrection(rB, P);
            }
        }

        private static Vector2 RelativeVelocity(Body bA, Body bB, Vector2 rA, Vector2 rB)
        {
            return bB.linearVelocity + MathUtils.Cross(bB.angularVelocity, rB)
                 - bA.linearVelocity - MathUtils.Cross(bA.angularVelocity, rA);
        }

        private static float EffectiveMass(Body bA, Body bB, Vector2 rA, Vector2 rB, Vector2 direction)
        {
            float crA = MathUtils.Cross(rA, direction);
            float crB = MathUtils.Cross(rB, direction);
            return bA.invMass + bB.invMass + bA.invI * crA * crA + bB.invI * crB * crB;
        }

        private static float InverseOf(float k)
        {
            return k > 0.0f ? 1.0f / k : 0.0f;
        }
    }
}
