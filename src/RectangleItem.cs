/*
 * Rectangle-shaped level item. prescale maps its top-left Position and size through the world
 * matrix, and load creates a rectangle fixture from them and fills in texture coordinates. draw
 * sets render states before the base item draws. Tiled non-enemy items repeat their texture with
 * wrap addressing and scaled coordinates, while others stretch one copy across the bounding box.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using Microsoft.Xna.Framework.GamerServices;

using FarseerPhysics;

namespace CatapultAttack_Win
{
    public class RectangleItem : Item
    {
        /// <summary>
        /// Size in level units until prescale scales it.
        /// </summary>
        public float Width;
        public float Height;
        public Color FillColor;

        public RectangleItem()
        {
        }

        public override void draw()
        {
            // With culling off, the shape draws whichever way its vertices wind.
            m_level.GetGraphicsDevice().RenderState.CullMode = CullMode.None;
            if(m_tile && !m_enemy)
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
            // Position goes through the full world matrix, but the size uses only the diagonal
            // scale terms, M11 and M22.
            Position = Vector2.Transform(Position, m_level.GetWorldExt().m_world);
            Width *= m_level.GetWorldExt().m_world.M11;
            Height *= m_level.GetWorldExt().m_world.M22;
        }

        public override void load()
        {
            // Custom properties are handled before the fixture is created and again after texture
            // setup.
            preLoadCustomProperties();

            // The fixture is centered at Position plus half the size, so Position is the top-left
            // corner. The current m_body is passed in and then replaced by the fixture's body.
            m_fixture = FixtureFactory.CreateRectangle(
                    m_level.GetWorldExt(),
                    Width,
                    Height,
                    WorldExt.m_density,
                    new Vector2(Position.X + Width * 0.5f, Position.Y + Height * 0.5f),
                    m_body);

            m_body = m_fixture.Body;
            m_fixture.UserData = this;    // So we can know which item is hit
            m_fixture.OnCollision = this.OnCollision;

            PolygonShape pshape = m_fixture.Shape as PolygonShape;
            CreateVertexesFromVertices(pshape.Vertices);

            if (m_tile && !m_enemy)
            {
                CreateLineVertexes();
            }

            Vector2 bbox_min, bbox_max;
            getBBox(out bbox_min, out bbox_max);

            if (m_tile && !m_enemy)
            {
                float tile_scale = GraphUtils.GetTileScale(m_level.GetGraphicsDevice());

                for (int k = 0; k < pshape.Vertices.Count; k++)
                {
                    // For a rectangle taller than it is wide, x and y are swapped so the texture
                    // runs along the longer side.
                    if (this.Width > this.Height)
                    {
                        m_vertices[k].TextureCoordinate.X = m_vertices[k].Position.X * tile_scale;
                        m_vertices[k].TextureCoordinate.Y = m_vertices[k].Position.Y * tile_scale;
                    }
                    else
                    {
                        m_vertices[k].TextureCoordinate.Y = m_vertices[k].Position.X * tile_scale;
                        m_vertices[k].TextureCoordinate.X = m_vertices[k].Position.Y * tile_scale;
                    }
                }
            }
            else
            {
                for (int k = 0; k < pshape.Vertices.Count; k++)
                {
                    // Maps the bounding box onto 0..1. Example: with bbox (0,0)-(4,2), the vertex
                    // at (4,2) gets (1,1) and a point at (2,1) would get (0.5,0.5).
                    m_vertices[k].TextureCoordinate.X = (m_vertices[k].Position.X - bbox_min.X) / (bbox_max.X - bbox_min.X);
                    m_vertices[k].TextureCoordinate.Y = (m_vertices[k].Position.Y - bbox_min.Y) / (bbox_max.Y - bbox_min.Y);
                }
            }

            postLoadCustomProperties();
        }
    }
}
