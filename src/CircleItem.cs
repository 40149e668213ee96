/*
 * Builds a circular level item and, from its Type property, turns it into one of three things
 * during load: a revolute joint between two named bodies, a bounding-box probe, or a drawable
 * circular fixture. prescale maps Position and Radius into world units. load calls the base
 * class's preLoadCustomProperties first, so Parent, Type, BodyA and BodyB are resolved, and calls
 * postLoadCustomProperties last to apply body settings and the optional motor. draw only picks
 * texture wrapping before the base class renders the vertex ring.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;


namespace CatapultAttack_Win
{
    public class CircleItem : Item
    {
        /// <summary>
        /// Same units as Position and scaled by prescale; for drawable circles it sizes both the
        /// fixture and the vertex ring.
        /// </summary>
        public float Radius;
        public Color FillColor;

        public CircleItem()
        {
        }

        public override void draw()
        {
            // Tiled items get texture coordinates beyond 1 in load, so sampler 0 must wrap;
            // stretched items stay within 0 to 1 and clamp.
            if (m_tile)
            {
                m_level.GetGraphicsDevice().SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                m_level.GetGraphicsDevice().SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            }
            else
            {
                m_level.GetGraphicsDevice().SamplerStates[0].AddressU = TextureAddressMode.Clamp;
                m_level.GetGraphicsDevice().SamplerStates[0].AddressV = TextureAddressMode.Clamp;
            }

            base.draw();
        }

        public override void prescale()
        {
            // Position gets the full world transform, translation included, but Radius is scaled
            // by M11 alone; for example Radius 1.5 with M11 = 2 becomes 3.
            Position = Vector2.Transform(Position, m_level.GetWorldExt().m_world);
            Radius *= m_level.GetWorldExt().m_world.M11;
        }

        protected override void postLoadCustomProperties()
        {
            base.postLoadCustomProperties();

            // Only joint items take a motor. The value is parsed as an invariant-culture string
            // and scaled by 0.1, so "20" gives a motor speed of 2; torque is capped at half of
            // float.MaxValue.
            if (m_type == "revolute joint")
            {
                CustomProperty property = null;

                CustomProperties.TryGetValue("Motor", out property);
                if (property != null)
                {
                    string text = property.value as string;
                    ((RevoluteJoint)m_joint).MaxMotorTorque = float.MaxValue / 2;
                    ((RevoluteJoint)m_joint).MotorEnabled = true;
                    ((RevoluteJoint)m_joint).MotorSpeed = Convert.ToSingle(text, System.Globalization.CultureInfo.InvariantCulture) * 0.1f;
                }
            }
        }

        public override void load()
        {
            preLoadCustomProperties();

            if ( m_type == "revolute joint" )
            {
                // The factory takes the anchor in bodyB's local frame, so the world Position is
                // converted first; BodyA and BodyB must both have resolved to bodies in
                // preLoadCustomProperties.
                Vector2 temp = Position;
                temp = m_bodyB.GetLocalPoint(ref temp);
                m_joint = JointFactory.CreateRevoluteJoint( m_level.GetWorldExt(), m_bodyA, m_bodyB, temp);
            }
            else
            if (m_type == "bbox")
            {
                // A bbox item only reports its circle centre, in world space, to UpdateBBox; its
                // body is then removed and the item hidden, so it takes no part in the simulation.
                m_fixture = FixtureFactory.CreateCircle(m_level.GetWorldExt(), Radius, WorldExt.m_density, Position, m_body);

                CircleShape shape = m_fixture.Shape as CircleShape;

                Transform transform;
                m_fixture.Body.GetTransform(out transform);
                Vector2 v = MathUtils.Multiply(ref transform, shape.Position);

                m_level.GetWorldExt().UpdateBBox( v );

                m_level.GetWorldExt().RemoveBody(m_fixture.Body);

                Visible = false;
            }
            else
            {
                // For a child, m_body is the parent's body and Position was already made relative
                // to it, so the circle joins that body; the fixture's body then becomes this
                // item's body.
                m_fixture = FixtureFactory.CreateCircle(m_level.GetWorldExt(), Radius, WorldExt.m_density, Position, m_body);
                m_body = m_fixture.Body;

                // UserData lets Item.OnCollision on the other fixture find this item and read its
                // texture name.
                m_fixture.UserData = this;
                m_fixture.OnCollision = new CollisionEventHandler( OnCollision );

                CircleShape circleShape = m_fixture.Shape as CircleShape;

                m_vertices = new VertexPositionTexture[20];
            
                for (int i = 0; i < m_vertices.Length; i++)
                {
                    // t runs from 0 to 2π inclusive over the 20 vertices, so the first and last
                    // fall at the same point and close the ring. Vertices are centred on the
                    // shape's local position, and draw places them with the body transform.
                    float t = (2.0f * (float)Math.PI) * (float)i / (float)(m_vertices.Length - 1);

                    m_vertices[i].Position = new Vector3(circleShape.Position.X + (Radius * (float)Math.Sin(t)),
                                circleShape.Position.Y + (Radius * (float)Math.Cos(t)), 0.0f);
                }

                CreateLineVertexes();

                Vector2 vMin, vMax;
                getBBox(out vMin, out vMax);

                // Tiled coordinates grow with distance from the box corner times the device tile
                // scale, so the texture repeats at a fixed size. Otherwise each is normalised
                // across the box; a vertex at x = 0 in a box from −2 to 2 gets u = 0.5.
                if (m_tile)
                {
                    float scale = GraphUtils.GetTileScale( m_level.GetGraphicsDevice() );

                    for (int i = 0; i < m_vertices.Length; i++)
                    {
                        m_vertices[i].TextureCoordinate.X = (m_vertices[i].Position.X - vMin.X) * scale;
                        m_vertices[i].TextureCoordinate.Y = (m_vertices[i].Position.Y - vMin.Y) * scale;
                    }
                }
                else
                {
                    for (int i = 0; i < m_vertices.Length; i++)
                    {
                        m_vertices[i].TextureCoordinate.X = (m_vertices[i].Position.X - vMin.X) / (vMax.X - vMin.X);
                        m_vertices[i].TextureCoordinate.Y = (m_vertices[i].Position.Y - vMin.Y) / (vMax.Y - vMin.Y);
                    }
                }
            }

            // Runs after the fixture exists, because body type, friction, restitution and
            // collision filters are applied to it.
            postLoadCustomProperties();
        }
    }
}
