/*
 * Sets up and runs the game with fixed-step timing and a 1280x720 windowed back buffer using
 * four-sample multisampling. Screen management, gamer services and a frame rate counter run as
 * components. Play begins with a background screen and the start menu. Each frame updates audio,
 * and once start has been pressed the shared game data, before the components. Exceptions thrown
 * during update or draw are caught and the frame ends there.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace CatapultAttack_Win
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        

        ScreenManager screenManager;
        GamerServicesComponent m_gamerServicesComponent;

        /// <summary>
        /// The main game constructor.
        /// </summary>
        public Game()
        {
            Content.RootDirectory = "Content";
            // Target 60FPS.
            // 1000 / 60 is integer division, so each step is 16 ms, about 62.5 updates per second.
            TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 1000 / 60);
            IsFixedTimeStep = true;
            IsMouseVisible = true;

            graphics = new GraphicsDeviceManager(this);

        }

        protected override void Initialize()
        {
            AudioData.Instance.LoadContent();

            graphics.SynchronizeWithVerticalRetrace = false;
            graphics.PreferMultiSampling = true;
            // The handler below sets the multisampling type whenever device settings are prepared.
            graphics.PreparingDeviceSettings += OnPreparingDeviceSettings;
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;
            graphics.ApplyChanges();

            // Create the screen manager component.
            screenManager = new ScreenManager(this);

            Components.Add(screenManager);

            m_gamerServicesComponent = new GamerServicesComponent(this);
          
            Components.Add(m_gamerServicesComponent);

            // The frame rate counter is drawn last, over every screen.
            FrameRateCounter l_frc = new FrameRateCounter(this);
            l_frc.DrawOrder = 101;
            Components.Add(l_frc);

            // Activate the first screens.
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new StartMenuScreen(), null);

            base.Initialize();
        }


        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // While the guide is showing, only gamer services advance; screens, audio and game
            // data wait until it closes.
            if (Guide.IsVisible)
            {
                m_gamerServicesComponent.Update(gameTime);
                return;
            }

            
            try
            {
                // MainMenuScreen sets this flag once it is active, so game data isn't updated
                // before the main menu has been reached.
                if (GameData.Instance.m_bStartIsPressed)
                {
                    GameData.Instance.Update();
                }               

                AudioData.Instance.Update();

                base.Update(gameTime);
            }
            catch(Exception ex)
            {
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            try
            {
                base.Draw(gameTime);
            }
            catch (Exception ex)
            {
            }
        }

        void OnPreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            PresentationParameters parameters = e.GraphicsDeviceInformation.PresentationParameters;

            parameters.MultiSampleQuality = 0;
            // Four samples at quality level 0 go with the PreferMultiSampling request made in
            // Initialize.
            parameters.MultiSampleType = MultiSampleType.FourSamples;
        }
    }
}
