// Stand-in for the XNA Framework 3.1: Color (in the Graphics namespace, as in 3.1).
// Byte and float constructors only, no int ones, so calls such as new Color(255, 255, 255, alpha)
// with a float alpha use the float constructor, whose values are clamped to 0..1.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(float r, float g, float b)
            : this(ToByte(r), ToByte(g), ToByte(b), 255)
        {
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public Color(Color rgb, float a)
            : this(rgb.R, rgb.G, rgb.B, ToByte(a))
        {
        }

        private static byte ToByte(float value)
        {
            if (value < 0f) value = 0f;
            if (value > 1f) value = 1f;
            return (byte)(value * 255f + 0.5f);
        }

        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color Aqua { get { return new Color(0, 255, 255, 255); } }
    }
}
