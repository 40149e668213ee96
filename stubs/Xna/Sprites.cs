// Stand-in for the XNA Framework 3.1: textures, sprite fonts and SpriteBatch.
// Nothing is drawn; DrawString records its text and colour on the device for the host to print.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    [Flags]
    public enum SpriteEffects
    {
        None = 0
    }

    public class Texture2D
    {
        /// <summary>
        /// The device argument is ignored and no pixel data is held, so a null device is accepted
        /// here; XNA throws ArgumentNullException for it.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    /// <summary>
    /// Measures text from the font size alone: a line is LineSpacing high (the size in points
    /// at 96 dpi) and every character is half a line wide.
    /// </summary>
    public class SpriteFont
    {
        private readonly float size;

        internal SpriteFont(float size)
        {
            this.size = size;
            LineSpacing = (int)Math.Round(size * 96f / 72f);
        }

        public int LineSpacing { get; set; }

        public Vector2 MeasureString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (text.Length == 0)
            {
                return Vector2.Zero;
            }

            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * LineSpacing * 0.5f, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch
    {
        private bool begun;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
            GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public void Begin()
        {
            if (begun)
            {
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            }
            begun = true;
        }

        public void End()
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called before End can be called.");
            }
            begun = false;
        }

        /// <summary>
        /// Only the argument and Begin checks run; XNA queues the sprite and draws it when End is
        /// called.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            CheckDraw(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
                         float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            CheckDraw(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            CheckDrawString(spriteFont, text);
            // Any character is accepted here, whereas XNA throws ArgumentException for a character
            // the font lacks unless the font has a default character.
            GraphicsDevice.RecordText(text, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color,
                               float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            CheckDrawString(spriteFont, text);
            GraphicsDevice.RecordText(text, color);
        }

        private void CheckDraw(Texture2D texture)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            CheckBegun();
        }

        private void CheckDrawString(SpriteFont spriteFont, string text)
        {
            if (spriteFont == null)
            {
                throw new ArgumentNullException("spriteFont");
            }
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            CheckBegun();
        }

        private void CheckBegun()
        {
            if (!begun)
            {
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
            }
        }
    }
}
