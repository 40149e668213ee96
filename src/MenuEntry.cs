#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
#endregion

namespace CatapultAttack_Win
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        /// <summary>
        /// The position at which the entry is drawn. This is set by the MenuScreen
        /// each frame in Update.
        /// </summary>
        Vector2 position;

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets the position at which to draw this menu entry.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// This event is raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;
        #endregion

        #region Methods
        public object UserData;


        public bool Enabled = true;
        public MenuEntry(string text)
        {
            this.text = text;
        }


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // The event is null when nobody has subscribed.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // The fade moves 4 units per second, so a full change between 0 and 1 takes a quarter
            // of a second. The result stays within [0, 1].
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Captures the highlight behavior. Override in a derived class to change another menu event.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
                Color color = isSelected ? Color.Yellow : Color.White;

                // Pulsate the size of the selected menu entry.
                double time = gameTime.TotalGameTime.TotalSeconds;

                // This ranges from 0 to 2 with a period of about 1.05 seconds (2π/6).
                float pulsate = (float)Math.Sin(time * 6) + 1;


                // The extra scale is at most 0.1, and it is zero once the entry has faded out.
                float scaleFactor = pulsate * 0.05f * selectionFade;
                float scale = GraphUtils.GetFontScale(screen.ScreenManager.GraphicsDevice) + scaleFactor;

                // Fade the text alpha during transitions.
                color = new Color(color.R, color.G, color.B, (byte)(255 * screen.TransitionAlpha));

                ScreenManager screenManager = screen.ScreenManager;
                SpriteBatch spriteBatch = screenManager.SpriteBatch;
                SpriteFont font = screenManager.Font;

                // An origin at half the line height makes position.Y the vertical middle of the
                // text.
                Vector2 origin = new Vector2(0, font.LineSpacing / 2);

                Vector2 originalExtent = screenManager.Font.MeasureString(text);
                // This simplifies to originalExtent * scaleFactor, the growth caused by the pulse.
                // Shifting by half of it keeps the pulse centred, so a 200-wide string at
                // scaleFactor 0.1 moves 10 to the left.
                Vector2 scaledExtent = new Vector2(originalExtent.X * scale - originalExtent.X * (scale - scaleFactor), originalExtent.Y * scale - originalExtent.Y * (scale - scaleFactor));
                
                Vector2 scaledPosition = new Vector2(position.X - scaledExtent.X / 2, position.Y - scaledExtent.Y / 2);


                // draw the edges
                spriteBatch.DrawString(font, text, scaledPosition  , Color.Black, 0, origin, scale, SpriteEffects.None, 0);
                // This copy is drawn after the black one so it lands on top, leaving the black
                // showing one pixel up and to the left.
                spriteBatch.DrawString(font, text, scaledPosition + new Vector2(1, 1), color, 0, origin, scale, SpriteEffects.None, 0);


        }

  

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // The height is measured at the base font scale, without the pulse, and truncated to
            // whole pixels.
            return (int)(screen.ScreenManager.Font.MeasureString(Text).Y * GraphUtils.GetFontScale(screen.ScreenManager.GraphicsDevice));
        }

        /// <summary>
        /// Queries how wide the entry is, used for centering on the screen.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)(screen.ScreenManager.Font.MeasureString(Text).X * GraphUtils.GetFontScale(screen.ScreenManager.GraphicsDevice));
        }

        #endregion
    }
}
