/*
 * Shows a controls screen: a picture of the controller drawn over a translucent gradient panel,
 * with a single Back entry that cancels the screen. The entries are centered on the line three
 * quarters of the way down the viewport. The panel runs from a quarter of the height down past the
 * last entry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace CatapultAttack_Win
{
    class ControlsMenuScreen : MenuScreen
    {
        private Texture2D m_controllerTexture;
        /// <summary>
        /// Back runs the same cancel handling as backing out of the menu.
        /// </summary>
        public ControlsMenuScreen()
            : base("Controls")
        {
            MenuEntry backMenuEntry = new MenuEntry("Back");
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The game's own content manager loads the texture once and keeps it for every
            // opening of the screen.
            ContentManager content = ScreenManager.Game.Content;

            m_controllerTexture = content.Load<Texture2D>(@"Textures\controller");
        }

        protected override void UpdateMenuEntryLocations()
        {
            // Squaring eases the slide: at a transition position of 0.5 the offset is 0.25, a
            // quarter of the full slide.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);            
            int measure = 0;

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry l_menuEntry = menuEntries[i];
                measure += l_menuEntry.GetHeight(this);
            }

            // Entries start half their total height above three quarters of the viewport height.
            // Example: at 720 high with entries summing to 40, the start y is 540 - 20 = 520.
            Vector2 position = new Vector2(0.0f, 3 * ScreenManager.GraphicsDevice.Viewport.Height / 4 - measure / 2);

            m_backgroundRect.Y = ScreenManager.GraphicsDevice.Viewport.Height / 4;
            // The panel reaches from a quarter of the height to the bottom of the last entry,
            // which gives 520 - 180 + 40 = 380 in the example.
            m_backgroundRect.Height = (int)position.Y - m_backgroundRect.Y + measure;

            // update each menu entry's location in turn
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry l_menuEntry = menuEntries[i];

                // each entry is to be centered horizontally
                position.X = (ScreenManager.GraphicsDevice.Viewport.Width - l_menuEntry.GetWidth(this)) / 2;

                // While entering, entries slide in from up to 256 pixels to the left; while
                // leaving, they move up to 512 pixels to the right.
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                // set the entry's position
                l_menuEntry.Position = position;

                // move down for the next entry the size of this entry
                position.Y += l_menuEntry.GetHeight(this);
            }

            m_backgroundRect.X = ScreenManager.GraphicsDevice.Viewport.Width / 4;
            m_backgroundRect.Width = ScreenManager.GraphicsDevice.Viewport.Width - 2 * m_backgroundRect.X;
            // The panel is the middle half of the width, grown by a twentieth of each dimension on
            // every side. At 1280x720 it becomes x 256 and width 768, and in the example y 144 and
            // height 452.
            m_backgroundRect.Inflate(ScreenManager.GraphicsDevice.Viewport.Width / 20,
                                  ScreenManager.GraphicsDevice.Viewport.Height / 20);
        }

        public override void Draw(GameTime gameTime)
        {
            // Layout is recomputed every frame so the slide offset and viewport size are current.
            UpdateMenuEntryLocations();

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // The gradient at half the transition alpha sits under the controller picture at full
            // transition alpha, and both fill the same rectangle. This override draws the entries
            // itself and doesn't call base.Draw.
            spriteBatch.Draw(m_gradientTexture, m_backgroundRect, new Color(255.0f, 255.0f, 255.0f, TransitionAlpha / 2));
            spriteBatch.Draw(m_controllerTexture, m_backgroundRect, new Color(255.0f, 255.0f, 255.0f, TransitionAlpha));
            
            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }

            spriteBatch.End();
        }
    }
}
