// Stand-in for the XNA Framework 3.1: ContentManager.
// Assets are read beside the program, under RootDirectory, with '\' read as '/':
// a Texture2D from <name>.png (size from the PNG header), a SpriteFont from <name>.spritefont
// (the <Size> of XNA's font description XML).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ContentManager
    {
        private readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, string.Empty)
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; private set; }
        public string RootDirectory { get; set; }

        /// <summary>Loads each asset once per manager; a missing or unreadable file throws ContentLoadException.</summary>
        public virtual T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            object asset;
            if (loadedAssets.TryGetValue(name, out asset))
            {
                return (T)asset;
            }

            string path = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory.Replace('\\', '/')), name);
            // Only Texture2D and SpriteFont load here, and only from the files described above;
            // XNA's ContentManager loads compiled .xnb assets of any type that has a content
            // reader.
            if (typeof(T) == typeof(Texture2D))
            {
                asset = ReadTexture(assetName, path + ".png");
            }
            else if (typeof(T) == typeof(SpriteFont))
            {
                asset = ReadFont(assetName, path + ".spritefont");
            }
            else
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". Cannot load assets of type " + typeof(T).Name + ".");
            }

            loadedAssets[name] = asset;
            return (T)asset;
        }

        public virtual void Unload()
        {
            // Only forgets the cached assets, where XNA's Unload also disposes every loaded asset
            // that is disposable.
            loadedAssets.Clear();
        }

        private Texture2D ReadTexture(string assetName, string path)
        {
            byte[] header = new byte[24];
            using (FileStream stream = OpenAsset(assetName, path))
            {
                if (stream.Read(header, 0, header.Length) != header.Length || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\". " + path + " is not a PNG file.");
                }
            }

            // IHDR follows the 8-byte signature, its length and its name: width, then height, big-endian.
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];

            IGraphicsDeviceService service = (IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            // The texture gets only its size from the PNG header and no pixel data, unlike a
            // texture loaded by XNA.
            return new Texture2D(service == null ? null : service.GraphicsDevice, width, height);
        }

        private SpriteFont ReadFont(string assetName, string path)
        {
            XDocument document;
            using (FileStream stream = OpenAsset(assetName, path))
            {
                try
                {
                    document = XDocument.Load(stream);
                }
                catch (System.Xml.XmlException e)
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\". " + e.Message, e);
                }
            }

            XElement size = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "Size");
            float points;
            if (size == null || !float.TryParse(size.Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out points))
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". " + path + " has no valid <Size>.");
            }
            // The font keeps only the point size, where XNA builds a SpriteFont from compiled
            // glyph data.
            return new SpriteFont(points);
        }

        private static FileStream OpenAsset(string assetName, string path)
        {
            try
            {
                return File.OpenRead(path);
            }
            catch (IOException e)
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", e);
            }
        }
    }
}
