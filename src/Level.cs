/*
 * Holds one game level read from XML and runs it. After Load, LoadItems applies the level's custom
 * properties, builds the physics world, and loads fonts and textures. It then hands each layer
 * either to the catapult or to its items for init, prescale and load. HandleInput turns held and
 * newly pressed controls into catapult rope actions. Update advances items, removes finished ones,
 * counts down enemies, tallies the score once no enemies remain and steps the physics world, while
 * draw renders the sky, the layers and a sprite-batch HUD. The score compares enemies killed with
 * bullets used, and the counted-up display value also decides completion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using FarseerPhysics.Dynamics;

namespace CatapultAttack_Win
{
    /// <summary>
    /// Public fields Name, Visible, Layers and CustomProperties are the XML-serialized state; the
    /// protected and private members are filled at runtime, mostly by LoadItems.
    /// </summary>
    public class Level
    {
        [XmlAttributeAttribute]
        public string Name;
        [XmlAttributeAttribute]
        public bool Visible;
        
        public List<Layer> Layers;
        public SerializableDictionary CustomProperties;

        #region members
        /// <summary>
        /// Physics world created in LoadItems; items reach it through GetWorldExt, so it must exist
        /// before any item loads.
        /// </summary>
        protected WorldExt m_WorldExt;
        protected VertexDeclaration m_texturedVertexDeclaration;
        protected VertexDeclaration m_texturedVertexColorDeclaration;
        protected GraphicsDevice m_graphicsDevice;
        protected ContentManager m_contentManager;
        protected SpriteBatch m_spriteBatch;
        protected SpriteFont m_font;
        protected SpriteFont m_numberFont;
        protected SpriteFont m_scoreFont;
        protected Texture2D m_gui_projectile_texture;
        protected Texture2D m_gui_monster_texture;
        private string m_sky_texture = "sky1";

        /// <summary>
        /// Enemies still standing; Update lowers it by one for each removed enemy item, and
        /// whatever it holds when LoadItems finishes becomes m_maxEnemies.
        /// </summary>
        protected int m_enemiesLeft;
        public int EnemiesLeft { get { return m_enemiesLeft; } set { m_enemiesLeft = value; } }
        protected int m_maxEnemies;
        /// <summary>
        /// Bullets the level starts with; GetScore subtracts the catapult's remaining bullets from
        /// it to get the shots used.
        /// </summary>
        protected int m_maxBullets;
        /// <summary>
        /// Switches the device to position/texture vertices; draw calls this before drawing the sky
        /// and layers.
        /// </summary>
        public void SetTexturedVertexDeclaration()
        {
            m_graphicsDevice.VertexDeclaration = m_texturedVertexDeclaration;
        }

        public void SetTexturedVertexColorDeclaration()
        {
            m_graphicsDevice.VertexDeclaration = m_texturedVertexColorDeclaration;
        }

        public ContentManager GetContentManager()
        {
            return m_contentManager;
        }

        public GraphicsDevice GetGraphicsDevice()
        {
            return m_graphicsDevice;
        }

        public WorldExt GetWorldExt()
        {
            return m_WorldExt;
        }

        protected string m_name = "";

        /// <summary>
        /// Time since the level started, only advanced while under 3 s; drawLevelName shows the
        /// name only during that window.
        /// </summary>
        private TimeSpan m_elapsedFadingTime = TimeSpan.Zero;
        /// <summary>
        /// Carries leftover time between 0.05 s score ticks.
        /// </summary>
        private TimeSpan m_elapsedScoreTime = TimeSpan.Zero;
        /// <summary>
        /// Displayed score while it counts up; -1 means the tally has not started, which also keeps
        /// drawScore from drawing.
        /// </summary>
        private int m_incScore = -1;

        private Catapult m_catapult = new Catapult();
        private Sky m_sky = new Sky();
        ThrowPower m_throw_power = new ThrowPower();
        #endregion members

        #region xml loading
        /// <summary>
        /// XmlSerializer calls this parameterless constructor, so these defaults hold for anything
        /// the XML leaves out.
        /// </summary>
        public Level()
        {
            Visible = true;
            Layers = new List<Layer>();
            CustomProperties = new SerializableDictionary();
        }

        public void Unload()
        {
            m_catapult.Unload();
        }

        /// <summary>
        /// Deserializes a whole Level from an XML file; only the serialized public fields are set,
        /// so LoadItems must run before the level can update or draw.
        /// </summary>
        public static Level Load( string filename )
        {
            System.IO.FileStream fs = System.IO.File.Open( filename, FileMode.Open, FileAccess.Read );

            XmlSerializer serializer = new XmlSerializer( typeof( Level ) );
            Level return_level = (Level)serializer.Deserialize( fs );
            fs.Close();

            return return_level;
        }

        /// <summary>
        /// Bullets must parse as an integer or Convert throws. Without it, 50 bullets are given.
        /// </summary>
        private void LoadCustomProperties()
        {
            CustomProperty custom_property = null;

            CustomProperties.TryGetValue( "Bullets", out custom_property );
            if( custom_property != null )
            {
                m_maxBullets = System.Convert.ToInt32( custom_property.value as string );
                m_catapult.m_bulletsLeft = m_maxBullets;
            }
            else
            {
                m_maxBullets = 50;
                m_catapult.m_bulletsLeft = m_maxBullets;
            }

            CustomProperties.TryGetValue( "Name", out custom_property );
            if( custom_property != null )
            {
                m_name = custom_property.value as string;
            }

            CustomProperties.TryGetValue( "Sky", out custom_property );
            if( custom_property != null )
            {
                m_sky_texture = custom_property.value as string;
            }

            CustomProperties.TryGetValue( "Song", out custom_property );
            if( custom_property != null )
            {
                AudioData.Instance.PlaySong( custom_property.value as string );
            }
        }

        public void LoadItems( ContentManager i_content_manager, GraphicsDevice i_graphics_device, SpriteBatch i_sprite_batch )
        {
            // Runs first so the bullet count, name and sky texture are set before the catapult and
            // sky are initialised below.
            LoadCustomProperties();

            FarseerPhysics.Common.Settings.VelocityIterations = 5;
            FarseerPhysics.Common.Settings.PositionIterations = 3;

            // Gravity vector of 50 along Y; the world gets the viewport here, before UpdateCamera
            // is called at the end of this method.
            m_WorldExt = new WorldExt( new Vector2( 0.0f, 50.0f ) );
            m_WorldExt.SetScreenDimensions( i_graphics_device.Viewport );

            // Stored before any item is initialised, because items reach the device and content
            // manager through this level's getters.
            m_graphicsDevice = i_graphics_device;
            m_contentManager = i_content_manager;
            m_spriteBatch = i_sprite_batch;

            m_texturedVertexDeclaration = new VertexDeclaration( m_graphicsDevice, VertexPositionTexture.VertexElements );
            m_texturedVertexColorDeclaration = new VertexDeclaration( m_graphicsDevice, VertexPositionColorTexture.VertexElements );
            m_font = m_contentManager.Load<SpriteFont>( @"Fonts\gamefont" );
            m_numberFont = m_contentManager.Load<SpriteFont>( @"Fonts\numberfont" );            
            m_scoreFont = m_contentManager.Load<SpriteFont>( @"Fonts\scorefont" );            
            m_gui_projectile_texture = m_contentManager.Load<Texture2D>( @"Textures\projectile_ui" );
            m_gui_monster_texture = m_contentManager.Load<Texture2D>( @"Textures\monster_ui" );

            foreach( Layer l in Layers )
            {
                // A layer whose name contains "catapult" is handed to the catapult whole; its
                // items skip the init, prescale and load path below.
                if( l.Name.Contains( "catapult" ) )
                {
                    m_catapult.Init( this, l );
                }
                else
                {
                    foreach( Item item in l.Items )
                    {
                        // Order matters: associations are restored, then init, then prescale
                        // (which for PathItem moves its points through the world matrix), then
                        // load, which builds physics from the prescaled points.
                        item.CustomProperties.RestoreItemAssociations( this );

                        item.init( this );
                        item.prescale();
                        item.load();
                    }
                }
            }

            m_throw_power.init( this );
            m_sky.init( this, m_sky_texture );

            m_WorldExt.UpdateCamera();

            // Snapshot of the enemy count after all items have loaded; GetScore measures kills
            // against it.
            m_maxEnemies = m_enemiesLeft;
        }
        #endregion xml loading

        #region updating

        /// <summary>
        /// Detaches one item from whichever layer holds it and returns right after Remove, so the
        /// foreach is not continued over the changed list. Physics is destroyed only for items that
        /// are not children.
        /// </summary>
        private void removeItem( Item i_item )
        {
            foreach( Layer l in Layers )
            {
                foreach( Item item in l.Items )
                {
                    if( item == i_item )
                    {
                        if( !item.isChild() )
                        {
                            i_item.destroyPhysics();
                        }
                        l.Items.Remove( i_item );
                        return;
                    }
                }
            }
        }

        public Item getItemByName( string name )
        {
            foreach( Layer l in Layers )
            {
                foreach( Item item in l.Items )
                {
                    if( item.Name == name )
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public Layer getLayerByName( string name )
        {
            foreach( Layer layer in Layers )
            {
                if( layer.Name == name )
                {
                    return layer;
                }
            }
            return null;
        }

        private void HandleGamePadInput( InputState input )
        {

        }

        private void HandleKeyboardInput( InputState input )
        {

        }

        /// <summary>
        /// Loss only once the bullet count has gone below zero, not when it reaches zero.
        /// </summary>
        public bool IsLoss()
        {
            return m_catapult.m_bulletsLeft < 0;
        }

        /// <summary>
        /// Completion follows the displayed tally: true once m_incScore has counted up and settled
        /// on GetScore().
        /// </summary>
        public bool IsCompleted()
        {
            return m_incScore == GetScore();
        }

        /// <summary>
        /// Accuracy score: kills per shot times 200, truncated down to a multiple of 10. With 2
        /// kills from 3 shots, 2/3*200 = 133.3, cast to 133, /10 = 13, *10 = 130; 3 kills from 4
        /// shots gives 150. No shots used returns 0 instead of dividing by zero.
        /// </summary>
        public int GetScore()
        {
            int shotsUsed = m_maxBullets - m_catapult.m_bulletsLeft;
            int enemiesKilled = m_maxEnemies - m_enemiesLeft;

            if( shotsUsed == 0 )
            {
                return 0;
            }

            float scorePercentage = (float)enemiesKilled/(float)shotsUsed * 200.0f;

            return ( (int)scorePercentage / 10 ) * 10;
        }

        public void HandleInput( InputState input, PlayerIndex i_controllingPlayer )
        {
            if( input == null )
                throw new ArgumentNullException( "input" );

            // The input state arrays are indexed by the controlling player's number.
            int playerIndex = (int)i_controllingPlayer;

            KeyboardState keyboardState = input.CurrentKeyboardStates[ playerIndex ];
            GamePadState gamePadState = input.CurrentGamePadStates[ playerIndex ];

            // Rope control works only while enemies remain; the catapult still updates after the
            // level is won.
            if( EnemiesLeft > 0 )
            {
                // Holding any of these pulls the rope on each call, otherwise it is held. Release
                // needs a fresh press, so holding Space, A or X does not fire repeatedly.
                if( gamePadState.IsButtonDown( Buttons.DPadDown ) || gamePadState.IsButtonDown( Buttons.DPadLeft ) ||
                        gamePadState.IsButtonDown( Buttons.LeftThumbstickLeft ) || gamePadState.IsButtonDown( Buttons.LeftThumbstickDown ) ||
                        keyboardState.IsKeyDown( Keys.Down ) )
                {
                    m_catapult.PullRope();
                }
                else
                {
                    m_catapult.HoldRope();
                }

                PlayerIndex MenuPlayerIndex;
                if( input.IsNewButtonPress( Buttons.A, i_controllingPlayer, out MenuPlayerIndex ) ||
                    input.IsNewButtonPress( Buttons.X, i_controllingPlayer, out MenuPlayerIndex ) ||
                    input.IsNewKeyPress( Keys.Space, i_controllingPlayer, out MenuPlayerIndex ) )
                {
                    m_catapult.ReleaseRope();
                }
            }

            m_catapult.Update();
        }

        public void Update( GameTime gameTime )
        {
            // Level-specific rule: in the level named "Level 27", once exactly one enemy has been
            // killed, every item in the "enemies_rain" layer becomes dynamic so physics moves it.
            // This is rechecked each frame while the kill count stays at one.
            if( m_name == "Level 27" )
            {
                if( ( m_maxEnemies - m_enemiesLeft ) == 1 )
                {
                    foreach( Layer l in Layers )
                    {
                        if( l.Name == "enemies_rain" )
                        {
                            foreach( Item i in l.Items )
                            {
                                i.getBody().BodyType = BodyType.Dynamic;
                            }
                        }
                    }
                }
            }

            if( m_elapsedFadingTime < TimeSpan.FromSeconds( 3 ) )
            {
                m_elapsedFadingTime += gameTime.ElapsedGameTime;
            }

            // Once no enemies remain, the shown score rises by 8 every 0.05 s, with a score_tick
            // cue per step, then snaps to the real value. For a score of 60 it goes -1, 7, 15,
            // ..., 55, 63, then settles on 60.
            if( EnemiesLeft <= 0 )
            {
                m_elapsedScoreTime += gameTime.ElapsedGameTime;

                if( m_elapsedScoreTime > TimeSpan.FromSeconds( 0.05 ) )
                {
                    // Subtracting instead of resetting keeps the leftover time, so a long frame is
                    // paid off over the following ticks.
                    m_elapsedScoreTime -= TimeSpan.FromSeconds( 0.05 );

                    if( m_incScore < GetScore() )
                    {
                        m_incScore += 8;
                        Cue cue = AudioData.Instance.GetCue( "score_tick" );
                        cue.Play();
                    }
                    else
                    {
                        m_incScore = GetScore();
                    }
                }
            }

            foreach( Layer l in Layers )
            {
                foreach( Item item in l.Items )
                {
                    item.update( gameTime );
                }
            }

            // Index loop with i-- because removeItem takes the item out of this same list,
            // shifting the next item into slot i.
            foreach( Layer l in Layers )
            {
                for( int i = 0; i < l.Items.Count; ++i )
                {
                    Item item = l.Items[i];
                    if( item.toBeRemoved() )
                    {
                        if( item.isEnemy() )
                        {
                            EnemiesLeft = EnemiesLeft - 1;
                        }
                        removeItem( item );
                        i--;
                    }
                }
            }

            // Elapsed time in seconds, clamped to 1/30 s, so a 100 ms frame steps physics by only
            // 0.0333 s.
            m_WorldExt.Step( Math.Min( (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f, (1.0f / 30.0f) ) );
        }
        #endregion updating

        #region rendering
        /// <summary>
        /// Sky first, then layers, then the HUD inside one sprite batch, so text and icons land on
        /// top.
        /// </summary>
        public void draw()
        {
            SetTexturedVertexDeclaration();

            m_sky.draw();

            foreach( Layer l in Layers )
            {
                l.draw();
            }

            m_spriteBatch.Begin();
            drawLevelInfo();
            drawLevelName();
            drawScore();
            m_spriteBatch.End();
        }

        /// <summary>
        /// The HUD block is placed 1/20 of the viewport in from the title-safe corner, e.g. 64 px
        /// across at 1280 px wide.
        /// </summary>
        public void drawLevelInfo()
        {
            Viewport viewport = m_graphicsDevice.Viewport;
            Rectangle titleSafeArea = viewport.TitleSafeArea;

            Vector2 baseScreenPosition = new Vector2( titleSafeArea.Left, titleSafeArea.Top );

            // Both scales follow the viewport width: at 1024 px the icon is drawn at 0.2 and the
            // bullet count at 0.5.
            float font_scale = GraphUtils.GetFontScale( m_graphicsDevice ) * 0.2f;
            float number_scale = GraphUtils.GetFontScale( m_graphicsDevice ) * 0.5f;

            Vector2 pos = baseScreenPosition + new Vector2( m_graphicsDevice.Viewport.Width / 20, m_graphicsDevice.Viewport.Height / 20 );

            // Throw-power meter centred on the icon's middle, twice the icon's scaled width wide,
            // fed by the catapult's current power.
            m_throw_power.draw( 
                pos + new Vector2( m_gui_projectile_texture.Width*font_scale*0.5f, m_gui_projectile_texture.Height*font_scale*0.5f ),
                m_gui_projectile_texture.Width*font_scale*2.0f,
                m_catapult.GetThrowPower() );

            m_spriteBatch.Draw( m_gui_projectile_texture, pos,
                                null,
                                Color.White, 0,
                                new Vector2(0,0), font_scale, SpriteEffects.None, 0 );

            // A negative bullet count (the loss state) is shown as 0.
            string bulletsText = m_catapult.m_bulletsLeft >= 0 ? Convert.ToString( m_catapult.m_bulletsLeft ) : "0";
            Vector2 textSize = m_numberFont.MeasureString( bulletsText ) * number_scale;

            // Text sits 50 unscaled pixels right of the icon and is centred vertically against the
            // icon's scaled height.
            Vector2 textPos = new Vector2( pos.X + (m_gui_projectile_texture.Width+50) * font_scale, pos.Y + (font_scale * m_gui_projectile_texture.Height - textSize.Y)*0.5f );
            // Black, then white one pixel down-right, gives a drop shadow.
            m_spriteBatch.DrawString( m_numberFont, bulletsText, textPos, Color.Black, 0, new Vector2( 0, 0 ), number_scale, SpriteEffects.None, 0 );
            m_spriteBatch.DrawString( m_numberFont, bulletsText, textPos + new Vector2(1,1), Color.White, 0, new Vector2( 0, 0 ), number_scale, SpriteEffects.None, 0 );
        }

        public void drawLevelName()
        {
            if( m_elapsedFadingTime < TimeSpan.FromSeconds( 3 ) )
            {
                string levelName = m_name;
                float font_scale = GraphUtils.GetFontScale( m_graphicsDevice );

                Vector2 stringSize = m_font.MeasureString( levelName );
                stringSize *= font_scale;
                // Centred on screen using the scaled string size.
                Vector2 namePosition = new Vector2( m_graphicsDevice.Viewport.Width / 2 - stringSize.X / 2, (m_graphicsDevice.Viewport.Height / 2 - stringSize.Y / 2)  );

                Color fontColor = Color.Black;
                Color drawColor = Color.Yellow;

                m_spriteBatch.DrawString( m_font, levelName, namePosition, fontColor, 0, new Vector2( 0, 0 ), font_scale, SpriteEffects.None, 0 );
                m_spriteBatch.DrawString( m_font, levelName, namePosition + new Vector2(1,1), drawColor, 0, new Vector2( 0, 0 ), font_scale, SpriteEffects.None, 0 );
            }
        }

        /// <summary>
        /// Hidden until the tally starts; the shadow offset grows with font_scale instead of
        /// staying one pixel.
        /// </summary>
        public void drawScore()
        {
            if( m_incScore >= 0 )
            {
                string score = "score: " + m_incScore.ToString();
                float font_scale = GraphUtils.GetFontScale( m_graphicsDevice ) * 1.2f;

                Vector2 stringSize = m_scoreFont.MeasureString( score );
                stringSize *= font_scale;
                Vector2 scorePosition = new Vector2( ( m_graphicsDevice.Viewport.Width - stringSize.X ) / 2, ( m_graphicsDevice.Viewport.Height - stringSize.Y ) / 2 );

                Color fontColor = Color.Black;
                Color drawColor = Color.Yellow;

                m_spriteBatch.DrawString( m_scoreFont, score, scorePosition, fontColor, 0, new Vector2( 0, 0 ), font_scale, SpriteEffects.None, 0 );
                m_spriteBatch.DrawString( m_scoreFont, score, scorePosition + new Vector2( font_scale, font_scale ), drawColor, 0, new Vector2( 0, 0 ), font_scale, SpriteEffects.None, 0 );
            }
        }
        #endregion rendering
    }
}
