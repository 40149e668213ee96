using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;


namespace CatapultAttack_Win
{

    /// <summary>
    /// Level item drawn with a texture stretched over a non-colliding rectangle body.
    /// </summary>
    public class TextureItem:Item
    {
        /// <summary>
        /// One generator is shared by all items, so clouds loaded within the same tick still get
        /// different speeds.
        /// </summary>
        private static readonly Random s_random = new Random();

        public float Rotation;
        public Vector2 Scale;
        public Color TintColor;
        public bool FlipHorizontally;
        public bool FlipVertically;

        public string texture_filename;
        public string asset_name;
        public Vector2 Origin;



        /// <summary>
        /// This stays zero unless the asset name contains "cloud". Only x is ever set, within [0,
        /// 0.5).
        /// </summary>
        private Vector2 m_speed;
		

        public TextureItem()
        {
        }

        /// <summary>
        /// Clamp addressing keeps texture coordinates of exactly 0 or 1 from sampling the opposite
        /// edge of the texture. It is set on every draw because the sampler state belongs to the
        /// shared device.
        /// </summary>
        public override void draw()
        {
            // Clamp the texture coordinates of the quad.
            m_level.GetGraphicsDevice().SamplerStates[0].AddressU = TextureAddressMode.Clamp;
            m_level.GetGraphicsDevice().SamplerStates[0].AddressV = TextureAddressMode.Clamp;
            
            base.draw();

        }

        public override void update(GameTime gameTime)
        {

            // Velocity is rewritten every frame, so anything else that changes it lasts only until
            // the next update.
            m_body.LinearVelocity = m_speed;

            float radius;
            Vector2 center;

            getRadius(out radius, out center);


            // check the bounds, if out to the right, throw to far left

            if (m_body.Position.X > (m_level.GetWorldExt().m_vMax.X + radius))
            {
                // The item reappears just off the left edge at the same height, and its rotation
                // is reset to zero.
                m_body.SetTransform(new Vector2(m_level.GetWorldExt().m_vMin.X - radius, m_body.Position.Y), 0);
            }

            base.update(gameTime);

        }

        /// <summary>
        /// This uses the same world matrix that load applies to the texture size, so position and
        /// extent share units.
        /// </summary>
        public override void prescale()
        {
            // Scale the position 
            Position = Vector2.Transform(Position, m_level.GetWorldExt().m_world);
            
        }

        public override void load()
        {

            // Only the part from the last backslash on is kept, and Substring keeps that
            // backslash, so "a\b\cloud1" becomes "Textures\cloud1".
            int slash = asset_name.LastIndexOf(@"\");
            if (slash >= 0)
            {
                asset_name = asset_name.Substring(slash);
                asset_name = @"Textures" + asset_name;
            }
            else
            {
                asset_name = @"Textures\" + asset_name;
            }
            m_effect.Texture = m_level.GetContentManager().Load<Texture2D>(asset_name);


            // Body size is the texture's pixel size mapped through the world matrix, then
            // multiplied by Scale.
            Vector2 textureExtent = new Vector2(m_effect.Texture.Width, m_effect.Texture.Height);
            textureExtent = Vector2.Transform(textureExtent, m_level.GetWorldExt().m_world);
            textureExtent = Vector2.Transform(textureExtent, Matrix.CreateScale(Scale.X, Scale.Y, 1.0f));

            preLoadCustomProperties();

            // create the box and stuff... need the dimensions....

            m_fixture = FixtureFactory.CreateRectangle(m_level.GetWorldExt(), textureExtent.X, textureExtent.Y, 1.0f, new Vector2(Position.X, Position.Y), m_body);
            m_body = m_fixture.Body;

            // if the asset contains the word "cloud", move it slowly across the screen. Precalculate a "speed" var with a little variation to make it look slightly different. 
            if (asset_name.Contains("cloud"))
            {
                // NextDouble is in [0, 1), so clouds drift right at 0 up to 0.5 per second with no
                // vertical motion. The name check is case-sensitive.
                m_speed = new Vector2(((float)s_random.NextDouble()) * 0.5f , 0.0f);
               
            }

            postLoadCustomProperties();

            // Remove any collision
            m_fixture.CollidesWith = CollisionCategory.None;
            m_fixture.CollisionCategories = CollisionCategory.None;
            // With no gravity and no collisions, the body moves only by the velocity set in
            // update.
            m_fixture.Body.IgnoreGravity = true;

            // Find the custom set of vertices from the collision surface that we can then use for focused polygon collisions (over that of the entire world)
            PolygonShape polygonShape = m_fixture.Shape as PolygonShape;
            CreateVertexesFromVertices(polygonShape.Vertices);

            Vector2 bbox_min;
            Vector2 bbox_max;
            getBBox(out bbox_min, out bbox_max);


            // Re-evaluate the vertices position data, and set the texture cooridates with each such position.
            for (int i = 0; i < polygonShape.Vertices.Count; i++)
            {
                // Each coordinate is the vertex's share of the box. With box x from -2 to 2, a
                // vertex at x = 1 gets u = 0.75.
                m_vertices[i].TextureCoordinate.X = (m_vertices[i].Position.X - bbox_min.X) / (bbox_max.X - bbox_min.X);
                m_vertices[i].TextureCoordinate.Y = (m_vertices[i].Position.Y - bbox_min.Y) / (bbox_max.Y - bbox_min.Y);
                // Flipping mirrors the coordinate, so 0.75 becomes 0.25.
                if (FlipHorizontally) m_vertices[i].TextureCoordinate.X = 1.0f - m_vertices[i].TextureCoordinate.X;
                if (FlipVertically) m_vertices[i].TextureCoordinate.Y = 1.0f - m_vertices[i].TextureCoordinate.Y;

            }
        }


    }
}
