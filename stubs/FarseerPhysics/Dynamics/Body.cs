// Stand-in for Farseer Physics 3: rigid body.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic,
    }

    public class Body
    {
        internal Vector2 position;     // body origin, world
        internal float angle;
        internal Vector2 localCenter;  // centre of mass, body frame
        internal Vector2 center;       // centre of mass, world
        internal Vector2 linearVelocity;
        internal float angularVelocity;
        internal float invMass, invI;  // zero unless dynamic

        private float mass, inertia;   // inertia about the centre of mass
        private BodyType bodyType = BodyType.Dynamic;

        internal Body(Vector2 position)
        {
            this.position = position;
            center = position;
            FixtureList = new List<Fixture>();
        }

        public List<Fixture> FixtureList { get; private set; }

        public bool IgnoreGravity { get; set; }
        public float LinearDamping { get; set; }
        public float AngularDamping { get; set; }

        /// <summary>The body origin.</summary>
        public Vector2 Position
        {
            get { return position; }
            set { SetTransform(value, angle); }
        }

        public float Rotation
        {
            get { return angle; }
            set { SetTransform(position, value); }
        }

        /// <summary>Velocity of the centre of mass.</summary>
        public Vector2 LinearVelocity
        {
            get { return linearVelocity; }
            set { linearVelocity = value; }
        }

        /// <summary>Static bodies keep their mass, so they have it again when made dynamic.</summary>
        public BodyType BodyType
        {
            get { return bodyType; }
            set
            {
                bodyType = value;
                if (value == BodyType.Static)
                {
                    linearVelocity = Vector2.Zero;
                    angularVelocity = 0.0f;
                }
                UpdateInverseMass();
            }
        }

        /// <summary>Setting the mass scales the rotational inertia in the same ratio.</summary>
        public float Mass
        {
            get { return mass; }
            set
            {
                if (mass > 0.0f)
                    inertia *= value / mass;
                mass = value;
                UpdateInverseMass();
            }
        }

        public void SetTransform(Vector2 position, float rotation)
        {
            this.position = position;
            angle = rotation;
            Transform xf;
            GetTransform(out xf);
            center = MathUtils.Multiply(ref xf, localCenter);
        }

        public void GetTransform(out Transform transform)
        {
            transform = new Transform(position, angle);
        }

        public Vector2 GetLocalPoint(ref Vector2 worldPoint)
        {
            Transform xf;
            GetTransform(out xf);
            return MathUtils.MultiplyT(ref xf.R, worldPoint - position);
        }

        public Vector2 GetLocalPoint(Vector2 worldPoint)
        {
            return GetLocalPoint(ref worldPoint);
        }

        public Vector2 GetLinearVelocityFromWorldPoint(ref Vector2 worldPoint)
        {
            return linearVelocity + MathUtils.Cross(angularVelocity, worldPoint - center);
        }

        /// <summary>Changes the velocities of a dynamic body as if hit at point.</summary>
        public void ApplyLinearImpulse(Vector2 impulse, Vector2 point)
        {
            AddImpulse(point - center, impulse);
        }

        /// <summary>Velocity change from an impulse at offset r from the centre of mass.</summary>
        internal void AddImpulse(Vector2 r, Vector2 impulse)
        {
            linearVelocity += invMass * impulse;
            angularVelocity += invI * MathUtils.Cross(r, impulse);
        }

        /// <summary>Position change from a positional impulse at offset r from the centre of mass.</summary>
        internal void AddCorrection(Vector2 r, Vector2 impulse)
        {
            center += invMass * impulse;
            angle += invI * MathUtils.Cross(r, impulse);
            SynchronizeOrigin();
        }

        internal Vector2 GetWorldPoint(Vector2 localPoint)
        {
            Transform xf;
            GetTransform(out xf);
            return MathUtils.Multiply(ref xf, localPoint);
        }

        /// <summary>Places the origin after the solver has moved the centre of mass.</summary>
        internal void SynchronizeOrigin()
        {
            Transform xf;
            GetTransform(out xf);
            position = center - MathUtils.Multiply(ref xf.R, localCenter);
        }

        /// <summary>Mass, centre and inertia from the fixtures' densities and areas.</summary>
        internal void ResetMass()
        {
            mass = 0.0f;
            float inertiaAtOrigin = 0.0f;
            Vector2 weighted = Vector2.Zero;
            foreach (Fixture fixture in FixtureList)
            {
                float m, i;
                Vector2 c;
                fixture.Shape.ComputeMass(fixture.density, out m, out c, out i);
                mass += m;
                weighted += m * c;
                inertiaAtOrigin += i;
            }

            localCenter = mass > 0.0f ? weighted / mass : Vector2.Zero;
            inertia = inertiaAtOrigin - mass * localCenter.LengthSquared();
            SetTransform(position, angle);
            UpdateInverseMass();
        }

        private void UpdateInverseMass()
        {
            bool dynamic = bodyType == BodyType.Dynamic;
            invMass = dynamic && mass > 0.0f ? 1.0f / mass : 0.0f;
            invI = dynamic && inertia > 0.0f ? 1.0f / inertia : 0.0f;
        }
    }
}
