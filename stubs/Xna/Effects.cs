// Stand-in for the XNA Framework 3.1: BasicEffect and the vertex types and declarations.
// Effects keep the matrices and texture set on them; they have one technique with one pass.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectPool
    {
    }

    public class EffectPass
    {
        internal EffectPass()
        {
        }

        /// <summary>
        /// Does nothing, where XNA applies the pass's render states and shaders to the device.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly List<EffectPass> passes = new List<EffectPass>();

        internal EffectPassCollection()
        {
            passes.Add(new EffectPass());
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new EffectPassCollection();
        }

        public EffectPassCollection Passes { get; private set; }
    }

    public class Effect
    {
        protected Effect(GraphicsDevice graphicsDevice)
        {
            CurrentTechnique = new EffectTechnique();
        }

        public EffectTechnique CurrentTechnique { get; private set; }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }
    }

    public struct VertexElement
    {
    }

    public class VertexDeclaration
    {
        /// <summary>
        /// Ignores both arguments, so no vertex layout is built, unlike XNA.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }

    [Serializable]
    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        /// <summary>
        /// Holds two default, empty elements rather than the position and texture coordinate layout
        /// that XNA gives.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[2];

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }
    }

    [Serializable]
    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }
}
