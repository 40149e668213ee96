#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace CatapultAttack_Win
{
    /// <summary>
    /// Based on the Xna Sample Skybox, but done in a little more C# style
    /// No start or stop method here, there is assumed to be just one at at time
    /// </summary>
    class Sky
    {
        // Effect used to draw the sky quad
        // It is the classic Effect class
        protected VertexPositionTexture[] m_vertices;
        protected BasicEffect m_effect;



        protected Level m_level;

        /// <summary>
        /// This must run before draw. The 1x1 orthographic camera sits at (0.5, 0.5) looking along
        /// +Z with -Y up, so the unit square fills the screen with y growing downward, matching
        /// texture v.
        /// </summary>
        public virtual void init(Level i_level, string i_texture)
        {
            m_level = i_level;

            // Create and initialize the sky quad effect
            m_effect = new BasicEffect(m_level.GetGraphicsDevice(), null);
            m_effect.TextureEnabled = true;
            m_effect.Texture = m_level.GetContentManager().Load<Texture2D>("Textures\\" + i_texture);
            m_effect.World = Matrix.Identity;
            m_effect.Projection = Matrix.CreateOrthographic(1, 1, 0, 1);
            m_effect.View = Matrix.CreateLookAt(new Vector3(0.5f, 0.5f, 0), new Vector3(.5f, .5f, 1), new Vector3(0, -1, 0));
            // Create the sky quad geometry
            m_vertices = new VertexPositionTexture[4];

            // Texture coordinates equal each position's x and y, so the whole texture stretches
            // once over the screen.
            m_vertices[0].TextureCoordinate = new Vector2(0f, 0f);
            m_vertices[1].TextureCoordinate = new Vector2(1f, 0f);
            m_vertices[2].TextureCoordinate = new Vector2(1f, 1f);
            m_vertices[3].TextureCoordinate = new Vector2(0f, 1f);

            // The corners go round the square in order, which a triangle fan needs.
            m_vertices[0].Position = new Vector3(0.0f, 0.0f, 0.0f);
            m_vertices[1].Position = new Vector3(1.0f, 0.0f, 0.0f);
            m_vertices[2].Position = new Vector3(1.0f, 1.0f, 0.0f);
            m_vertices[3].Position = new Vector3(0.0f, 1.0f, 0.0f);

        }

        public virtual void draw()
        {
            // Draw the sky quad
            m_effect.Begin();
 
            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // A fan of n vertices makes n - 2 triangles, which is two here.
                m_level.GetGraphicsDevice().DrawUserPrimitives(PrimitiveType.TriangleFan, m_vertices, 0, m_vertices.Length - 2);
                pass.End();
            }

            m_effect.End();
        }
    }
}
