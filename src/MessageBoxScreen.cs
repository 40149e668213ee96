using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace CatapultAttack_Win
{
    /// <summary>
    /// A yes/no popup. It raises Accepted or Cancelled with the player who answered, then closes.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        Texture2D gradientTexture;

        // Constructors...
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        /// <summary>
        /// Pass false when both buttons lead to the same outcome, so no yes/no hint is shown.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                this.message = message + "\n" + "A - yes" + "\n" + "B - no";
            }
            else
            {
                this.message = message;
            }

            // As a popup, it does not mark the screens below as covered, so they keep drawing and
            // updating behind it.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("Textures\\gradient");
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // Handlers run before the box starts exiting, so they can add the next screens
                // first.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Dims the screens underneath, reaching two thirds black when fully shown.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            float fontScale = GraphUtils.GetFontScale(ScreenManager.GraphicsDevice);

            Vector2 textSize = font.MeasureString(message) * fontScale;
            // Centers the scaled text in the viewport.
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background extends one sixth of the text size past each edge. A 300x60 text gets
            // a 400x80 box.
            Rectangle drect = new Rectangle((int)(textPosition.X - textSize.X / 6),
                                    (int)(textPosition.Y - textSize.Y / 6),
                                    (int)(textSize.X + textSize.X / 3), (int)(textSize.Y + textSize.Y / 3));

            // The box and text fade in and out with the transition.
            Color gradientColor = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, drect, gradientColor);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, gradientColor, 0, new Vector2(0, 0), fontScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
