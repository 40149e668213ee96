/*
 * Draws the throw-power gauge as a textured disc or partial disc centred on a screen point, with
 * more power filling more of the circle. init must be called first to bind the level and load the
 * texture, and draw then builds a triangle fan in world units each call from the level's camera
 * matrices. It turns on alpha blending for the gauge and switches it off afterwards.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace CatapultAttack_Win
{
    class ThrowPower
    {
        /// <summary>
        /// Set up by init; draw fails before init is called.
        /// </summary>
        protected BasicEffect m_effect;
        protected Level m_level;
        /// <summary>
        /// Replaced on every draw by an array sized from the power.
        /// </summary>
        protected VertexPositionColorTexture[] m_vertices = new VertexPositionColorTexture[40];

        /// <summary>
        /// Loads the gauge texture through the level's content manager, so the texture is released
        /// along with that manager.
        /// </summary>
        public virtual void init(Level i_level)
        {
            m_level = i_level;
            m_effect = new BasicEffect(m_level.GetGraphicsDevice(), null);
            m_effect.TextureEnabled = true;
            m_effect.VertexColorEnabled = true;
            m_effect.Texture = m_level.GetContentManager().Load<Texture2D>("Textures\\throw_power");
        }

        public virtual void draw(Vector2 i_pos_2d, float i_radius, int i_power)
        {
            // One vertex per power point: 1 centre vertex plus power - 1 rim vertices, so power
            // 100 gives 99 rim points.
            m_vertices = new VertexPositionColorTexture[i_power * 100 / 100];

            // A fan needs at least 3 vertices, so power 0 to 2 draws nothing.
            if (m_vertices.Length < 3)
            {
                return;
            }

            // Unprojecting two screen points i_radius pixels apart and measuring the distance
            // turns the pixel radius into world units for the current camera.
            Vector3 v0 = (m_level.GetGraphicsDevice().Viewport).Unproject(new Vector3(0, 0, 0),
            m_level.GetWorldExt().m_projection, m_level.GetWorldExt().m_view, Matrix.Identity);

            Vector3 v1 = (m_level.GetGraphicsDevice().Viewport).Unproject(new Vector3(i_radius, 0, 0),
                m_level.GetWorldExt().m_projection, m_level.GetWorldExt().m_view, Matrix.Identity);

            float r = (v0 - v1).Length();


            // The fan's hub sits at the local origin and is moved to the screen point later by the
            // World matrix.
            m_vertices[0].Position = new Vector3(0, 0, 0);
            m_vertices[0].TextureCoordinate.X = 0.5f;
            m_vertices[0].TextureCoordinate.Y = 0.5f;
            // Below full power the hub is transparent, so the fan fades toward its middle; at 100
            // it is fully opaque.
            m_vertices[0].Color = new Color(255, 255, 255, (i_power < 100) ? 0 : 255);

            for (int i = 1; i < m_vertices.Length; i++)
            {
                // Rim vertex i sits at (i - 1)/98 of a full turn, so at power 100 the last vertex
                // (i = 99) is at a full turn and meets the first, closing the circle; at power 50
                // the rim stops at 48/98, just under half.
                float angle = MathHelper.TwoPi * (i - 1) / 98;

                float x = (float)Math.Sin(angle);
                float y = (float)Math.Cos(angle);

                // Negated y with the camera's downward Y puts the first rim point at the top of
                // the circle, sweeping clockwise on screen.
                m_vertices[i].Position = new Vector3(r * x, -r * y, 0);
                // Maps the unit circle into the 0 to 1 texture square, with the centre at 0.5, 0.5
                // like the hub.
                m_vertices[i].TextureCoordinate.X = (x + 1) * 0.5f;
                m_vertices[i].TextureCoordinate.Y = (y + 1) * 0.5f;
                m_vertices[i].Color = new Color(255, 255, 255, 255);
            }

            // The two end spokes get the same alpha as the hub, so below full power the open edges
            // of the wedge fade out.
            m_vertices[1].Color = new Color(255, 255, 255, (i_power < 100) ? 0 : 255);
            m_vertices[m_vertices.Length - 1].Color = new Color(255, 255, 255, (i_power < 100) ? 0 : 255);

            // The fan uses position, colour and texture, so this declaration is switched in for it
            // and the plain textured one is restored at the end.
            m_level.SetTexturedVertexColorDeclaration();
            m_level.GetGraphicsDevice().SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            m_level.GetGraphicsDevice().SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            m_level.GetGraphicsDevice().RenderState.AlphaBlendEnable = true;

            m_level.GetGraphicsDevice().RenderState.SourceBlend = Blend.SourceAlpha;
            m_level.GetGraphicsDevice().RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            // With culling off, the fan draws whichever way its triangles wind.
            m_level.GetGraphicsDevice().RenderState.CullMode = CullMode.None;


            // Converts the 2D screen position to a world point at depth 0 with the same camera, so
            // the gauge lands under that pixel.
            Vector3 pos = m_level.GetGraphicsDevice().Viewport.Unproject(
                new Vector3(i_pos_2d.X, i_pos_2d.Y, 0),
                m_level.GetWorldExt().m_projection,
                m_level.GetWorldExt().m_view,
                Matrix.Identity);

            // Only a translation, since the vertices are already in world units.
            m_effect.World = Matrix.CreateTranslation(pos);
            m_effect.Projection = m_level.GetWorldExt().m_projection;
            m_effect.View = m_level.GetWorldExt().m_view;

            m_effect.Begin();

            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Begin();

                // A fan of n vertices has n - 2 triangles.
                m_level.GetGraphicsDevice().DrawUserPrimitives(PrimitiveType.TriangleFan, m_vertices, 0, m_vertices.Length - 2);
                pass.End();
            }

            m_effect.End();

            // Restores the declaration the rest of the level draws with.
            m_level.SetTexturedVertexDeclaration();

            // Blending is switched off again so later drawing is not blended.
            m_level.GetGraphicsDevice().RenderState.AlphaBlendEnable = false;
        }
    }
}
