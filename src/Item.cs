/*
 * Base class for level items read from XML. It holds each item's serialized name, visibility,
 * position and custom properties, and turns them into physics bodies, fixtures, joints and
 * textured geometry. init attaches the level and creates the fill and outline effects. A
 * subclass's load then calls preLoadCustomProperties before creating physics and
 * postLoadCustomProperties after, as CircleItem.load does. Each frame, update flags items that
 * have fallen past the world's lower border. OnCollision reacts to hard impacts with enemy
 * explosions and impact sounds, and draw renders the body-space vertex ring and its outline strips
 * through the body's transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;

namespace CatapultAttack_Win
{
    /// <summary>
    /// These attributes let XmlSerializer read and write the listed subclasses wherever a field or
    /// collection is typed as Item.
    /// </summary>
    [XmlInclude(typeof(RectangleItem))]
    [XmlInclude(typeof(CircleItem))]
    [XmlInclude(typeof(PathItem))]
    [XmlInclude(typeof(TextureItem))]
    public class Item
    {
        /// <summary>
        /// Other items' Parent, BodyA and BodyB properties look an item up by this name through
        /// getItemByName.
        /// </summary>
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public bool Visible;

        public Vector2 Position;

        /// <summary>
        /// Keys read here: Parent, Type, BodyA, BodyB, Enemy, Texture, Tile, Friction, Restitution,
        /// Mass, LinearDamping, AngularDamping, CollisionBullet and Collision. Enemy, Tile,
        /// CollisionBullet and Collision are cast to bool; the numeric ones are parsed from
        /// strings.
        /// </summary>
        public SerializableDictionary CustomProperties;

        public Item()
        {
            // XmlSerializer goes through this parameterless constructor, so the dictionary exists
            // for TryGetValue even when no properties were serialized.
            CustomProperties = new SerializableDictionary();
        }

        //return texture name (only for palette)
        public string getTextureName()
        {
            return m_texture_name;
        }

        public void setTextureName( string i_name )
        {
            m_texture_name = i_name;
        }

        public void setTile(bool i_tile)
        {
            m_tile = i_tile;
        }

        public bool toBeRemoved()
        {
            return m_to_be_removed;
        }

        public bool isEnemy()
        {
            return m_enemy;
        }

        public bool isChild()
        {
            return m_child;
        }

        public void destroyPhysics()
        {
            // For a child item m_body is the parent's body, so this removes that shared body from
            // the world.
            if (m_body != null)
                m_level.GetWorldExt().RemoveBody(m_body);
            if (m_joint != null)
                m_level.GetWorldExt().RemoveJoint(m_joint);
        }

        /// <summary>
        /// Impact strength is the relative speed along the contact normal at the first contact
        /// point. For example vA = (0, 0), vB = (0, −7) and normal (0, 1) give 7, which explodes an
        /// enemy and plays an impact sound for any other item. Returning true keeps the contact in
        /// every case.
        /// </summary>
        protected bool OnCollision(Fixture fixtureA, Fixture fixtureB, Contact manifold)
        {
            WorldManifold wm;
            manifold.GetWorldManifold(out wm);
            Vector2 p = wm.Points[0];

            Vector2 vA = fixtureA.Body.GetLinearVelocityFromWorldPoint(ref p);
            Vector2 vB = fixtureB.Body.GetLinearVelocityFromWorldPoint(ref p);

            float value = System.Math.Abs(Vector2.Dot(vB - vA, wm.Normal));

            if ( value > 4.5f )
            {
                // The impact-sound branch needs fixtureB's UserData to be an Item that has a
                // texture name.
                Item item = fixtureB.UserData as Item; 
                
                if ( m_enemy ) //delete item and create explosion
                {               
                    // The enemy is only flagged here; toBeRemoved reports the flag. A flagged
                    // enemy has already exploded.
                    if ( m_to_be_removed )
                        return true;
                    // Set before the explosion is spawned, so later contacts for this enemy return
                    // at the flag check.
                    m_to_be_removed = true;

                    AnimationItem anim = new AnimationItem();
                    // The animation is centred on the enemy's world-space bounding circle and
                    // appended to the last layer's items.
                    getRadius( out anim.Radius, out anim.Position );
                    anim.Radius *= 1.0f;
                    anim.Name = "animation";
                    anim.Visible = true;
                    anim.init(m_level);
                    anim.load();
                    m_level.Layers[m_level.Layers.Count-1].Items.Add( anim );

                    //play sound (only for enemy)
                    Random rnd = new Random();
                    Microsoft.Xna.Framework.Audio.Cue cue = null;
                    // Next(4) yields 0 to 3, each with its own case, so cue is always assigned
                    // before Play.
                    int sc = rnd.Next(4);
                    switch (sc)
                    {
                        case 0:
                            cue = AudioData.Instance.GetCue("death");
                            break;
                        case 1:
                            cue = AudioData.Instance.GetCue("death2");
                            break;
                        case 2:
                            cue = AudioData.Instance.GetCue("death3");
                            break;
                        case 3:
                            cue = AudioData.Instance.GetCue("death4");
                            break;
                    }
                    cue.Play(); 
                }
                else
                if ( value > 6.0f ) //play impact sound
                {
                    // Checks run in the order ground, wood, metal, stone, and the first substring
                    // match wins; a name containing none of them plays nothing. Wood picks impact
                    // 1, 2 or 3 at random.
                    if (item.getTextureName().Contains("ground"))
                        AudioData.Instance.PlayImpact(4);
                    else
                    if (item.getTextureName().Contains("wood"))
                    {
                        Random rnd = new Random();
                        switch (rnd.Next(3))
                        {
                            case 0:
                                AudioData.Instance.PlayImpact(1);
                                break;
                            case 1:
                                AudioData.Instance.PlayImpact(2);
                                break;
                            case 2:
                                AudioData.Instance.PlayImpact(3);
                                break;
                        }
                    }
                    else
                    if (item.getTextureName().Contains("metal"))
                        AudioData.Instance.PlayImpact(5);
                    else
                    if (item.getTextureName().Contains("stone"))
                        AudioData.Instance.PlayImpact(0);
                }
            }

            return true;
        }

        public virtual void init( Level i_level ) 
        { 
            // Must run before load and draw, since both use m_level and m_effect. The brick
            // texture is a default that postLoadCustomProperties replaces when a Texture property
            // is set; the line texture is for outlines.
            m_level = i_level;

            //shaders
            m_effect = new BasicEffect( m_level.GetGraphicsDevice(), null );
            m_effect.TextureEnabled = true;
            m_effect.Texture = m_level.GetContentManager().Load<Texture2D>("Textures\\brick");

            m_line_effect = new BasicEffect( m_level.GetGraphicsDevice(), null );
            m_line_effect.TextureEnabled = true;
            m_line_effect.Texture = m_level.GetContentManager().Load<Texture2D>("Textures\\line");
        }

        public virtual void prescale() { }

        public virtual void load() { }

        public virtual void update( GameTime gameTime ) 
        {
            // Bodyless items are never flagged here. A body is flagged once its bounding circle's
            // centre is more than its radius past the lower border in +Y; with m_lowerBorder 10
            // and r 2, that means a centre Y above 12.
            if (getBody() == null)
                return;

            float r;
            Vector2 position;
            getRadius( out r, out position );

            if (position.Y > m_level.GetWorldExt().m_lowerBorder + r)
                m_to_be_removed = true;
        }

        protected virtual void preLoadCustomProperties()
        {
            // Reads properties before any physics is created. Parent comes first so Position is
            // shifted into the parent body's frame before the subclass adds its fixture. Items
            // named by Parent, BodyA and BodyB must already be loaded for getBody to return their
            // bodies.
            CustomProperty property = null;

            CustomProperties.TryGetValue("Parent", out property);
            if (property != null)
            {
                string parent = property.value as string;
                Item item = m_level.getItemByName(parent);
                if (item != null)
                {
                    m_child = true;
                    m_body = item.getBody();
                    // For example, a parent body at (5, 2) and Position (6, 3) leave an offset of
                    // (1, 1).
                    Position -= m_body.Position;

                }
            }

            CustomProperties.TryGetValue("Type", out property);
            if (property != null)
                m_type = property.value as string;

            CustomProperties.TryGetValue("BodyA", out property);
            if (property != null)
            {
                string parent = property.value as string;
                // getItemByName's result is used directly, so the named item has to exist.
                m_bodyA = m_level.getItemByName(parent).getBody();
            }

            CustomProperties.TryGetValue("BodyB", out property);
            if (property != null)
            {
                string parent = property.value as string;
                m_bodyB = m_level.getItemByName(parent).getBody();
            }

            CustomProperties.TryGetValue("Enemy", out property);
            if (property != null)
            {
                m_enemy = (bool)property.value;
                // Counted once for each item loaded as an enemy.
                if (m_enemy)
                    m_level.EnemiesLeft++;
            }

            CustomProperties.TryGetValue("Texture", out property);
            if (property != null)
                m_texture_name = property.value as string;

            CustomProperties.TryGetValue("Tile", out property);
            // The field defaults to true, so only an explicit false switches to stretched texture
            // coordinates.
            if (property != null)
                m_tile = (bool)property.value;
        }

        //custom properties
        protected virtual void postLoadCustomProperties() 
        {
            //load texture
            if ( m_texture_name != null )
                m_effect.Texture = m_level.GetContentManager().Load<Texture2D>("Textures\\" + m_texture_name);
                
            // Joint items have no body and stop here after the texture; the rest configures the
            // body and its fixtures.
            if (m_body == null)
                return;

            // Any Type other than static or kinematic, including none, makes the body dynamic.
            if ( m_type == "static" )
                m_body.BodyType = BodyType.Static;
            else
            if (m_type == "kinematic")
                m_body.BodyType = BodyType.Kinematic;
            else
                m_body.BodyType = BodyType.Dynamic;

            // Enemies take category Cat30 and drop it from CollidesWith, so enemy fixtures are
            // filtered out of colliding with one another; other items use Cat1 and accept all. For
            // a child, getBody is the parent's body, so the parent's fixtures are recategorised
            // too.
            if (m_enemy)
            {
                foreach (Fixture fixture in getBody().FixtureList)
                {
                    fixture.CollisionCategories = CollisionCategory.Cat30;
                    fixture.CollidesWith = CollisionCategory.All;
                    fixture.CollidesWith &= ~CollisionCategory.Cat30;
                }
            }
            else
            {
                foreach (Fixture fixture in getBody().FixtureList)
                {
                    fixture.CollisionCategories = CollisionCategory.Cat1;
                    fixture.CollidesWith = CollisionCategory.All;
                }
            }

            CustomProperty property = null;

            // Friction and restitution apply only to this item's own fixture and fall back to
            // WorldExt defaults. Values are percentages, so "50" gives 0.5.
            if (m_fixture != null)
            {
                //friction
                CustomProperties.TryGetValue("Friction", out property);
                if (property != null)
                {
                    string text = property.value as string;
                    m_fixture.Friction = Convert.ToSingle(text, System.Globalization.CultureInfo.InvariantCulture) * 0.01f;
                }
                else m_fixture.Friction = WorldExt.m_friction;

                //restitution
                CustomProperties.TryGetValue("Restitution", out property);
                if (property != null)
                {
                    string text = property.value as string;
                    m_fixture.Restitution = Convert.ToSingle(text, System.Globalization.CultureInfo.InvariantCulture) * 0.01f;
                }
                else m_fixture.Restitution = WorldExt.m_restitution;
            }

            //mass
            CustomProperties.TryGetValue("Mass", out property);
            // Mass multiplies whatever mass the fixtures produced, so "200" doubles it and "50"
            // halves it; without the property the mass is left unchanged.
            if (property != null)
            {
                string text = property.value as string;
                m_body.Mass *= Convert.ToSingle(text, System.Globalization.CultureInfo.InvariantCulture) * 0.01f;
            }

            //linear damping
            CustomProperties.TryGetValue("LinearDamping", out property);
            if (property != null)
            {
                string text = property.value as string;
                m_body.LinearDamping = Convert.ToSingle(text, System.Globalization.CultureInfo.InvariantCulture) * 0.01f;
            }
            else m_body.LinearDamping = WorldExt.m_linear_damping;

            //angular damping
            CustomProperties.TryGetValue("AngularDamping", out property);
            if (property != null)
            {
                string text = property.value as string;
                m_body.AngularDamping = Convert.ToSingle(text, System.Globalization.CultureInfo.InvariantCulture) * 0.01f;
            }
            else m_body.AngularDamping = WorldExt.m_angular_damping;

            //bullet item
            CustomProperties.TryGetValue("CollisionBullet", out property);
            // A false CollisionBullet overrides the category chosen above with Cat20, which
            // ignores Cat10 and Cat11.
            if (property != null)
            {
                bool b = (bool)property.value;
                if ( !b )
                {
                    foreach (Fixture fixture in m_body.FixtureList)
                    {
                        fixture.CollisionCategories = CollisionCategory.Cat20;
                        fixture.CollidesWith = CollisionCategory.All;
                        fixture.CollidesWith &= ~(CollisionCategory.Cat10 | CollisionCategory.Cat11);
                    }
                }
            }

            //disable collision
            CustomProperties.TryGetValue("Collision", out property);
            // Runs last, so it overrides both earlier category choices: enemies keep only Cat11 in
            // CollidesWith, while other items get None for both.
            if (property != null)
            {
                bool b = (bool)property.value;
                if (!b)
                {
                    if (m_enemy)
                    {
                        foreach (Fixture fixture in getBody().FixtureList)
                        {
                            fixture.CollisionCategories = CollisionCategory.None;
                            fixture.CollidesWith = CollisionCategory.Cat11;
                        }
                    }
                    else
                    {
                         foreach (Fixture fixture in getBody().FixtureList)
                        {
                             fixture.CollisionCategories = CollisionCategory.None;
                             fixture.CollidesWith = CollisionCategory.None;
                        }
                    }
                }
            }
        }

        public virtual void draw()
        {
            // Items without vertices, such as joints and bbox probes, draw nothing. Vertices are
            // in body space, so the body's transform becomes the world matrix; bodyless items use
            // identity.
            if (m_vertices == null)
                return;

            if (m_body != null)
            {
                Transform transform;
                m_body.GetTransform(out transform);

                Matrix world;
                MathTools.ConvertTransform2Matrix( transform, out world );

                m_effect.World = world;
                m_line_effect.World = world;
            }
            else
            {
                m_effect.World = Matrix.Identity;
                m_line_effect.World = Matrix.Identity;
            }

            m_effect.Projection = m_level.GetWorldExt().m_projection;
            m_effect.View = m_level.GetWorldExt().m_view;

            m_effect.Begin();
            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // The fill is one triangle strip of Length − 2 triangles, 18 for a 20-vertex
                // circle.
                m_level.GetGraphicsDevice().DrawUserPrimitives<VertexPositionTexture>(PrimitiveType.TriangleStrip, m_vertices, 0, m_vertices.Length - 2);
                pass.End();
            }
            m_effect.End();

            if (m_line_vertices != null)
            {
                // The line effect's view and projection are set only when there is an outline to
                // draw.
                m_line_effect.Projection = m_level.GetWorldExt().m_projection;
                m_line_effect.View = m_level.GetWorldExt().m_view;

                m_line_effect.Begin();
                foreach (EffectPass pass in m_line_effect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    // Each outline edge contributes six vertices, which make two triangles.
                    m_level.GetGraphicsDevice().DrawUserPrimitives<VertexPositionTexture>(PrimitiveType.TriangleList, m_line_vertices, 0, m_line_vertices.Length / 3);
                    pass.End();
                }
                m_line_effect.End();
            }
        }

        public virtual Body getBody()
        {
            return m_body;
        }

        public virtual Joint getJoint()
        {
            return m_joint;
        }

        public virtual Fixture getFixture()
        {
            return m_fixture;
        }

        /// <summary>
        /// Bounds are taken in body space, before any transform, and load uses them for texture
        /// coordinates; m_vertices must already be set.
        /// </summary>
        public void getBBox( out Vector2 o_vMin, out Vector2 o_vMax )
        {
            o_vMin = new Vector2(float.MaxValue, float.MaxValue);
            o_vMax = new Vector2(float.MinValue, float.MinValue);

            for ( int i = 0; i < m_vertices.Length; i++ )
            {
                Vector2 v = new Vector2( m_vertices[i].Position.X, m_vertices[i].Position.Y );
                Vector2.Max( ref o_vMax, ref v, out o_vMax );
                Vector2.Min( ref o_vMin, ref v, out o_vMin );
            }
        }

        /// <summary>
        /// Transforms each vertex into world space and takes the axis-aligned box around them: the
        /// centre is its midpoint and the radius its half-diagonal. A box from (0, 0) to (6, 8)
        /// gives centre (3, 4) and radius 5. Needs both m_body and m_vertices.
        /// </summary>
        public void getRadius(out float o_radius, out Vector2 o_position)
        {
            Transform transform;
            m_body.GetTransform(out transform);

            Vector2 vMin = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 vMax = new Vector2(float.MinValue, float.MinValue);

            for (int i = 0; i < m_vertices.Length; i++)
            {
                Vector2 v = new Vector2(m_vertices[i].Position.X, m_vertices[i].Position.Y);
                v = MathUtils.Multiply(ref transform, v);
                Vector2.Max(ref vMax, ref v, out vMax);
                Vector2.Min(ref vMin, ref v, out vMin);
            }

            o_position = ( vMin + vMax ) / 2.0f;
            o_radius = (o_position - vMin).Length();
        }

        /// <summary>
        /// Copies 2D points into fill vertices at z = 0; texture coordinates stay zero until the
        /// caller sets them.
        /// </summary>
        public void CreateVertexesFromVertices(Vertices i_vertices)
        {
            m_vertices = new VertexPositionTexture[i_vertices.Count];

            for(int i = 0; i < i_vertices.Count; i++)
            {
                m_vertices[i].Position = new Vector3(i_vertices[i].X, i_vertices[i].Y, 0.0f);
            }
        }

        /// <summary>
        /// Builds each outline edge, from vertex i to i + 1 and wrapping the last back to the
        /// first, as a strip of width 2 × scale made of two triangles, with u across the strip and
        /// v along it. It reads m_texture_name, so the Texture property must be set.
        /// </summary>
        public void CreateLineVertexes()
        {
            float scale = GraphUtils.GetFontScale( m_level.GetGraphicsDevice() )*0.05f;

            List< VertexPositionTexture > list = new List< VertexPositionTexture >();

            for (int i = 0; i < m_vertices.Length; i++)
            {
                Vector3 v1;
                Vector3 v2;

                if ( i == m_vertices.Length - 1 )
                {
                    v1 = m_vertices[i].Position;
                    v2 = m_vertices[0].Position;
                }
                else
                {
                    v1 = m_vertices[i].Position;
                    v2 = m_vertices[i + 1].Position;
                }

                Vector3 dir = v2 - v1;

                // For ground textures, edges with |dir.X| below 0.001, the near-vertical ones, get
                // no outline.
                if (!m_texture_name.Contains("ground") || (Math.Abs(dir.X) >= 0.001))
                {
                    // Crossing with +Z gives (dir.Y, −dir.X, 0), the edge's in-plane
                    // perpendicular.
                    Vector3 r = Vector3.Cross(dir, new Vector3(0, 0, 1));

                    r.Normalize();
                    r *= scale;

                    list.Add(new VertexPositionTexture(v1 + r, new Vector2(0.0f, 0.0f)));
                    list.Add(new VertexPositionTexture(v1 - r, new Vector2(1.0f, 0.0f)));
                    list.Add(new VertexPositionTexture(v2 + r, new Vector2(0.0f, 1.0f)));

                    list.Add(new VertexPositionTexture(v1 - r, new Vector2(1.0f, 0.0f)));
                    list.Add(new VertexPositionTexture(v2 - r, new Vector2(1.0f, 1.0f)));
                    list.Add(new VertexPositionTexture(v2 + r, new Vector2(0.0f, 1.0f)));
                }
            }

            m_line_vertices = new VertexPositionTexture[ list.Count ];

            int idx = 0;
            foreach( VertexPositionTexture v in list )
            {
                m_line_vertices[idx++] = v;
            }
        }

        /// <summary>
        /// Set by init; every other method reaches the graphics device, content and world through
        /// it.
        /// </summary>
        protected Level m_level;

        /// <summary>
        /// Fill vertices in body space; null for items that draw nothing.
        /// </summary>
        protected VertexPositionTexture[] m_vertices;
        protected VertexPositionTexture[] m_line_vertices;

        protected Body m_body;
        protected Fixture m_fixture;
        /// <summary>
        /// Bodies resolved from BodyA and BodyB, used when creating joints.
        /// </summary>
        protected Body m_bodyA, m_bodyB;
        protected Joint m_joint;
        protected BasicEffect m_effect;
        protected BasicEffect m_line_effect;

        /// <summary>
        /// Set from the Type property and compared against static, kinematic, revolute joint and
        /// bbox.
        /// </summary>
        protected string m_type;

        protected bool m_enemy = false;
        protected bool m_child = false;

        protected string m_texture_name;

        /// <summary>
        /// Set by update or OnCollision and reported by toBeRemoved.
        /// </summary>
        protected bool m_to_be_removed = false;
        /// <summary>
        /// Tiled texture coordinates are the default unless the Tile property is false.
        /// </summary>
        protected bool m_tile = true;
    }
}
