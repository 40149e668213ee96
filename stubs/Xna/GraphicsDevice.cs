// Stand-in for the XNA Framework 3.1: the graphics device, its viewport and states.
// Nothing is rendered. The device keeps the states the game sets, checks draw call counts, and
// collects the texts SpriteBatch.DrawString draws in the current frame for the host to print.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public enum MultiSampleType
    {
        FourSamples
    }

    public enum PrimitiveType
    {
        TriangleList,
        TriangleStrip,
        TriangleFan
    }

    public enum CullMode
    {
        None
    }

    public enum Blend
    {
        SourceAlpha,
        InverseSourceAlpha
    }

    public enum TextureAddressMode
    {
        Wrap,
        Clamp
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    [Serializable]
    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        /// <summary>The whole viewport, as on Windows.</summary>
        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        /// <summary>
        /// Maps a screen point (pixels, depth in MinDepth..MaxDepth) back through
        /// world * view * projection.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix inverse = Matrix.Invert(world * view * projection);
            float x = (source.X - X) / Width * 2f - 1f;
            float y = 1f - (source.Y - Y) / Height * 2f;
            float z = (source.Z - MinDepth) / (MaxDepth - MinDepth);
            Vector3 result = Vector3.Transform(new Vector3(x, y, z), inverse);
            float w = x * inverse.M14 + y * inverse.M24 + z * inverse.M34 + inverse.M44;
            return result / w;
        }
    }

    public class RenderState
    {
        internal RenderState()
        {
        }

        public CullMode CullMode { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
    }

    public class SamplerState
    {
        internal SamplerState()
        {
        }

        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class SamplerStateCollection
    {
        private readonly SamplerState[] states = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = new SamplerState();
            }
        }

        public SamplerState this[int index]
        {
            get { return states[index]; }
        }
    }

    /// <summary>One text drawn in a frame and the colour of its last draw.</summary>
    internal sealed class DrawnText : IEquatable<DrawnText>
    {
        public string Text;
        public byte R;
        public byte G;
        public byte B;

        public bool Equals(DrawnText other)
        {
            return other != null && Text == other.Text && R == other.R && G == other.G && B == other.B;
        }

        public override bool Equals(object obj) { return Equals(obj as DrawnText); }
        public override int GetHashCode() { return Text.GetHashCode() ^ (R | (G << 8) | (B << 16)); }

        /// <summary>Line breaks in the text are shown as \n so each text takes one line.</summary>
        public override string ToString()
        {
            return Text.Replace("\r", "").Replace("\n", "\\n") + " (" + R + "," + G + "," + B + ")";
        }
    }

    public class GraphicsDevice
    {
        internal readonly List<DrawnText> DrawnTexts = new List<DrawnText>();

        public GraphicsDevice(PresentationParameters presentationParameters)
        {
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            Reset(presentationParameters);
        }

        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        /// <summary>The viewport becomes the whole back buffer of the new parameters.</summary>
        internal void Reset(PresentationParameters presentationParameters)
        {
            Viewport viewport = new Viewport();
            viewport.Width = presentationParameters.BackBufferWidth;
            viewport.Height = presentationParameters.BackBufferHeight;
            viewport.MaxDepth = 1f;
            Viewport = viewport;
        }

        public void Clear(Color color)
        {
        }

        /// <summary>
        /// Throws if no vertex declaration is set or if the array, from vertexOffset, holds fewer
        /// vertices than primitiveCount primitives of that type need.
        /// </summary>
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
            if (VertexDeclaration == null)
            {
                throw new InvalidOperationException("A vertex declaration must be set before drawing.");
            }
            if (vertexData == null)
            {
                throw new ArgumentNullException("vertexData");
            }
            if (primitiveCount <= 0)
            {
                throw new ArgumentOutOfRangeException("primitiveCount");
            }
            int needed = VertexCount(primitiveType, primitiveCount);
            if (vertexOffset < 0 || vertexOffset + needed > vertexData.Length)
            {
                throw new ArgumentOutOfRangeException("primitiveCount",
                    primitiveCount + " primitives of type " + primitiveType + " need " + needed + " vertices from offset " + vertexOffset + ", the array holds " + vertexData.Length + ".");
            }
        }

        private static int VertexCount(PrimitiveType primitiveType, int primitiveCount)
        {
            switch (primitiveType)
            {
                case PrimitiveType.TriangleList: return primitiveCount * 3;
                default: return primitiveCount + 2;
            }
        }

        /// <summary>Each text once per frame, in first-draw order, with the colour of its last draw.</summary>
        internal void RecordText(string text, Color color)
        {
            DrawnText drawn = DrawnTexts.Find(t => t.Text == text);
            if (drawn == null)
            {
                drawn = new DrawnText();
                drawn.Text = text;
                DrawnTexts.Add(drawn);
            }
            drawn.R = color.R;
            drawn.G = color.G;
            drawn.B = color.B;
        }
    }
}
