/*
 * Derives drawing scale factors from the viewport width, so a 1024-pixel-wide viewport gives a
 * font scale of exactly 1.
 */
using Microsoft.Xna.Framework.Graphics;

namespace CatapultAttack_Win
{
    class GraphUtils
    {
        public static float GetFontScale( GraphicsDevice i_graphics )
        {
            return i_graphics.Viewport.Width / 1024.0f;
        }
        public static float GetTileScale( GraphicsDevice i_graphics )
        {
            return i_graphics.Viewport.Width / 20000.0f;
        }
    }
}
