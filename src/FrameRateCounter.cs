/*
 * Shows a frames-per-second readout in the top-left area of the screen: Update keeps a one-second
 * window of game time, Draw counts every frame it renders, and at the end of each window the count
 * becomes the displayed rate and starts again from zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace CatapultAttack_Win
{
    //shows fps in level
    public class FrameRateCounter : DrawableGameComponent
    {
        /// <summary>
        /// Owned by this component only, so UnloadContent can release its font without touching the
        /// game's shared content.
        /// </summary>
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        /// <summary>
        /// Last completed one-second count; it stays 0 until the first window closes, so the
        /// readout starts at "fps: 0".
        /// </summary>
        int frameRate = 0;
        /// <summary>
        /// Draw calls seen so far in the current window; Update moves it into frameRate and zeroes
        /// it.
        /// </summary>
        int frameCounter = 0;
        /// <summary>
        /// Game time gathered toward the next one-second boundary.
        /// </summary>
        TimeSpan elapsedTime = TimeSpan.Zero;


        public FrameRateCounter(Game game) : base(game)
        {
            // Create a content manager to load content used just by this component.
            content = new ContentManager(game.Services, "Content");
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The font path is relative to the "Content" root given in the constructor.
            spriteFont = content.Load<SpriteFont>("Fonts\\frameRateCounterFont");
        }

        protected override void UnloadContent()
        {
            // Releases every asset this component's own manager loaded.
            content.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            // Game time is summed here, but frames are counted in Draw, so the figure reflects
            // rendered frames, not updates.
            elapsedTime += gameTime.ElapsedGameTime;

            // The test is strictly greater, so a total of exactly one second waits for the next
            // update.
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of resetting keeps the overshoot: at 1.02 s, 0.02
                // s carries into the next window so no time is lost.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }


        public override void Draw(GameTime gameTime)
        {
            // Counting here means skipped draws lower the displayed rate.
            frameCounter++;

            string fps = string.Format("fps: {0}", frameRate);

            spriteBatch.Begin();

            // Black copy one pixel lower-left acts as a shadow behind the white text drawn next.
            spriteBatch.DrawString(spriteFont, fps, new Vector2(130, 13), Color.Black);
            // White text drawn last sits on top of its black shadow.
            spriteBatch.DrawString(spriteFont, fps, new Vector2(131, 12), Color.White);

            spriteBatch.End();
        }
    }
}
