/*
 * An item built from a list of points that becomes either a rope joint or a solid polygon. Level
 * calls prescale, which moves WorldPoints through the world matrix, and then load. The "distance
 * joint" type links two bodies with a distance joint at the first two points and draws it as a
 * textured quad rebuilt each frame. Any other type builds a polygon fixture from the points and
 * sets texture coordinates for tiled or stretched drawing. Custom properties are applied around
 * that construction by the pre and post hooks.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using CatapultAttack_Win;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Joints;

namespace CatapultAttack_Win
{
    public class PathItem : Item
    {
        public Vector2[] LocalPoints;
        public Vector2[] WorldPoints;
        public bool IsPolygon;
        public int LineWidth;
        public Color LineColor;

        #region rendering
        public override void draw()
        {
            // Culling is off so the quad and polygon triangles show whatever their winding.
            m_level.GetGraphicsDevice().RenderState.CullMode = CullMode.None;

            // Wrap repeats the texture for tiled items; Clamp holds the edge texels for
            // coordinates that stay in 0 to 1.
            if( m_tile )
            {
                m_level.GetGraphicsDevice().SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                m_level.GetGraphicsDevice().SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            }
            else
            {
                m_level.GetGraphicsDevice().SamplerStates[0].AddressU = TextureAddressMode.Clamp;
                m_level.GetGraphicsDevice().SamplerStates[0].AddressV = TextureAddressMode.Clamp;
            }

            if( m_joint != null )
            {
                Vector3 anchorA, anchorB, diff, cross;
                anchorA = new Vector3(m_joint.WorldAnchorA.X, m_joint.WorldAnchorA.Y, 0);
                anchorB = new Vector3(m_joint.WorldAnchorB.X, m_joint.WorldAnchorB.Y, 0);
                diff = anchorB - anchorA;
                // Crossing the anchor-to-anchor direction with the Z axis gives a perpendicular in
                // the XY plane; after normalising it is scaled to half the rope width, 0.2 at a
                // 1024 px viewport.
                cross = Vector3.Cross( diff, new Vector3(0,0,1));
                cross.Normalize();
                float scale = GraphUtils.GetFontScale(m_level.GetGraphicsDevice()) * 0.2f;

                // Vertices 0 and 1 straddle anchor A and 2 and 3 straddle anchor B, so the
                // two-triangle strip covers the whole rope.
                m_vertices[0].Position = anchorA + cross * scale;
                m_vertices[1].Position = anchorA - cross * scale;
                m_vertices[2].Position = anchorB + cross * scale;
                m_vertices[3].Position = anchorB - cross * scale;

                float length = diff.Length();
                // V runs from 0 at A to the rope length at B, so the rope texture repeats once per
                // world unit when addressing wraps.
                m_vertices[2].TextureCoordinate = new Vector2(0, length);
                m_vertices[3].TextureCoordinate = new Vector2(1, length);
                
                m_effect.World = Matrix.Identity;
                m_effect.Projection = m_level.GetWorldExt().m_projection;
                m_effect.View = m_level.GetWorldExt().m_view;

                m_effect.Begin();
                foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    m_level.GetGraphicsDevice().DrawUserPrimitives(PrimitiveType.TriangleStrip, m_vertices, 0, 2);
                    pass.End();
                }
                m_effect.End();
            }
            else
            {
                base.draw();
            }
        }

        /// <summary>
        /// Must run before load, which turns WorldPoints into body-local anchors or polygon
        /// vertices.
        /// </summary>
        public override void prescale()
        {
            for( int i = 0; i < WorldPoints.Length; ++i )
            {
                WorldPoints[i] = Vector2.Transform( WorldPoints[i], m_level.GetWorldExt().m_world );
            }
        }

        public override void load()
        {
            preLoadCustomProperties();

            // Only the near-end texture coordinates are fixed here; draw rewrites all four
            // positions and the far-end coordinates each frame.
            if( m_type == "distance joint" )
            {
                m_effect.Texture = m_level.GetContentManager().Load<Texture2D>( "Textures\\rope" );
                m_vertices = new VertexPositionTexture[4];
                m_vertices[0].TextureCoordinate = new Vector2(0, 0.0f);
                m_vertices[1].TextureCoordinate = new Vector2(1, 0.0f);

                // Anchors come from the first two world points, converted into each body's local
                // frame; m_bodyA and m_bodyB must be set by this point.
                m_joint = JointFactory.CreateDistanceJoint( m_level.GetWorldExt(), m_bodyA, m_bodyB, m_bodyA.GetLocalPoint(WorldPoints[0]), m_bodyB.GetLocalPoint(WorldPoints[1]) );
            }
            else
            {
                Vertices vertices = new Vertices();
                // The final point is left out of the polygon.
                for( int i = 0; i < WorldPoints.Length - 1; ++i )
                {
                    vertices.Add( WorldPoints[i] );
                }

                m_fixture = FixtureFactory.CreatePolygon( m_level.GetWorldExt(), vertices, WorldExt.m_density, m_body );
                // The item's body becomes the one the fixture belongs to.
                m_body = m_fixture.Body;

                // UserData links the fixture back to this item for collision handling.
                m_fixture.UserData = this;
                m_fixture.OnCollision = new CollisionEventHandler( OnCollision );

                PolygonShape p = m_fixture.Shape as PolygonShape;
                // Render vertices come from the shape's stored vertices, so the texture loop below
                // walks the same count.
                CreateVertexesFromVertices(p.Vertices);

                if( m_tile && !m_enemy )
                {
                    CreateLineVertexes();
                }

                Vector2 minPoint,maxPoint;
                getBBox( out minPoint, out maxPoint );
                float scale = GraphUtils.GetTileScale( m_level.GetGraphicsDevice() );
                // Tiled texture coordinates are scaled from the vertex positions, so adjacent tiled
                // shapes line up. At 1024 pixels wide, scale is 0.0512. An untiled shape stretches
                // the texture once over its bounding box.
                for( int i = 0; i < p.Vertices.Count; ++i )
                {
                    if( m_tile )
                    {
                        m_vertices[i].TextureCoordinate.X = m_vertices[i].Position.X * scale;
                        m_vertices[i].TextureCoordinate.Y = m_vertices[i].Position.Y * scale;
                    }
                    else
                    {
                        // Untiled: the bounding box maps to 0 to 1, so with minX 2 and maxX 6 a
                        // vertex at x 4 gets U 0.5.
                        m_vertices[i].TextureCoordinate.X = (m_vertices[i].Position.X - minPoint.X) / (maxPoint.X - minPoint.X);
                        m_vertices[i].TextureCoordinate.Y = (m_vertices[i].Position.Y - minPoint.Y) / (maxPoint.Y - minPoint.Y);
                    }
                }
            }

            postLoadCustomProperties();
        }
        #endregion rendering
    }
}
