// Stand-in for XNA Framework 4.0 (Microsoft.Xna.Framework.Content), which can't be had here: it
// loads assets from their source files (PNG, .spritefont XML, .fx source, Wavefront .obj)
// instead of compiled .xnb files.
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public abstract class ContentManager
    {
        protected ContentManager(IServiceProvider serviceProvider) { ServiceProvider = serviceProvider; }

        public IServiceProvider ServiceProvider { get; private set; }

        protected abstract byte[] ReadAsset(string assetName);

        /// <summary>Texture2D from PNG, SpriteFont from .spritefont XML (FontName, Size, Style),
        /// Effect from .fx source, Model from .obj.</summary>
        public T Load<T>(string assetName)
        {
            byte[] data = ReadAsset(assetName);
            object asset;
            if (typeof(T) == typeof(Texture2D))
                using (Image image = Image.FromStream(new MemoryStream(data)))
                    asset = new Texture2D(new Bitmap(image));
            else if (typeof(T) == typeof(SpriteFont))
            {
                XElement font = XDocument.Load(new MemoryStream(data)).Root.Element("Asset");
                FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), (string)font.Element("Style"));
                asset = new SpriteFont(new Font((string)font.Element("FontName"), (float)font.Element("Size"), style));
            }
            else if (typeof(T) == typeof(Effect))
                asset = new Effect(Encoding.UTF8.GetString(data));
            else if (typeof(T) == typeof(Model))
            {
                GraphicsDeviceManager graphics = (GraphicsDeviceManager)ServiceProvider.GetService(typeof(GraphicsDeviceManager));
                asset = new Model(graphics.GraphicsDevice, Encoding.UTF8.GetString(data));
            }
            else
                throw new NotSupportedException("Can't load " + typeof(T).Name + " " + assetName);
            return (T)asset;
        }
    }

    /// <summary>Loads each asset from the byte[] resource of that name.</summary>
    public class ResourceContentManager : ContentManager
    {
        readonly ResourceManager resourceManager;

        public ResourceContentManager(IServiceProvider serviceProvider, ResourceManager resourceManager)
            : base(serviceProvider)
        {
            this.resourceManager = resourceManager;
        }

        protected override byte[] ReadAsset(string assetName)
        {
            byte[] data = resourceManager.GetObject(assetName) as byte[];
            if (data == null) throw new FileNotFoundException("No resource named " + assetName);
            return data;
        }
    }
}
