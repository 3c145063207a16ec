// Stand-in for XNA Framework 4.0 (Microsoft.Xna.Framework.Graphics), which can't be had here.
// It is no renderer: the back buffer and each render target are System.Drawing bitmaps, sprites,
// strings and model faces are drawn onto them in call order, and no shader runs, so an effect
// passed to SpriteBatch.Begin is not applied. Only the members that the saver calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }

    public class BlendState
    {
        /// <summary>
        /// Each is an empty object with no blend settings, unlike XNA's, which carry blend
        /// functions; here SpriteBatch and ModelMesh only compare a state against these instances
        /// by reference.
        /// </summary>
        public static readonly BlendState Opaque = new BlendState(), AlphaBlend = new BlendState(), Additive = new BlendState();
    }

    public class SamplerState
    {
        public static readonly SamplerState LinearClamp = new SamplerState(), LinearWrap = new SamplerState();
    }

    public class DepthStencilState
    {
        public static readonly DepthStencilState None = new DepthStencilState(), Default = new DepthStencilState();
    }

    public class RasterizerState
    {
        public static readonly RasterizerState CullNone = new RasterizerState();
    }

    public class DisplayMode
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        /// <summary>
        /// Always Color in this stub, whereas XNA reports the surface format of the adapter's
        /// current display mode.
        /// </summary>
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;
        public float MinDepth, MaxDepth;

        /// <summary>Projects a point through world × view × projection to target pixels.</summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            float x = source.X * m.M11 + source.Y * m.M21 + source.Z * m.M31 + m.M41;
            float y = source.X * m.M12 + source.Y * m.M22 + source.Z * m.M32 + m.M42;
            float z = source.X * m.M13 + source.Y * m.M23 + source.Z * m.M33 + m.M43;
            float w = source.X * m.M14 + source.Y * m.M24 + source.Z * m.M34 + m.M44;
            return new Vector3((x / w + 1) * 0.5f * Width + X, (1 - y / w) * 0.5f * Height + Y, z / w * (MaxDepth - MinDepth) + MinDepth);
        }
    }

    public class Texture2D
    {
        internal readonly Bitmap Bitmap;
        System.Drawing.Graphics graphics;
        Bitmap tinted;
        long tintKey;

        internal Texture2D(Bitmap bitmap) { Bitmap = bitmap; }

        public int Width { get { return Bitmap.Width; } }
        public int Height { get { return Bitmap.Height; } }

        internal System.Drawing.Graphics Graphics
        {
            get { return graphics ?? (graphics = System.Drawing.Graphics.FromImage(Bitmap)); }
        }

        /// <summary>A loaded texture never changes, so its last tinted copy is kept.</summary>
        internal Bitmap Tinted(Color color, bool additive, ImageAttributes attributes)
        {
            long key = ((long)color.R << 32 | (long)color.G << 24 | (long)color.B << 16 | (long)color.A << 8) + (additive ? 1 : 0);
            if (tinted == null || tintKey != key)
            {
                tinted = new Bitmap(Width, Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tinted))
                    g.DrawImage(Bitmap, new System.Drawing.Rectangle(0, 0, Width, Height), 0, 0, Width, Height, GraphicsUnit.Pixel, attributes);
                tintKey = key;
            }
            return tinted;
        }

        internal static System.Drawing.Color ToDrawing(Color c) { return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B); }
    }

    public class RenderTarget2D : Texture2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(new Bitmap(width, height, PixelFormat.Format32bppArgb)) { }
    }

    public class GraphicsDevice
    {
        internal RenderTarget2D BackBuffer;
        internal Texture2D Target;

        internal GraphicsDevice(int width, int height)
        {
            ResizeBackBuffer(width, height);
            // A plain array of 16 nulls here, unlike XNA's SamplerStateCollection; what is stored
            // in it never reaches drawing, which reads only the sampler passed to
            // SpriteBatch.Begin.
            SamplerStates = new SamplerState[16];
        }

        internal void ResizeBackBuffer(int width, int height)
        {
            if (BackBuffer != null && BackBuffer.Width == width && BackBuffer.Height == height) return;
            bool current = Target == BackBuffer;
            BackBuffer = new RenderTarget2D(this, width, height);
            if (current) Target = BackBuffer;
        }

        /// <summary>The primary screen's size.</summary>
        public DisplayMode DisplayMode
        {
            get
            {
                System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
                return new DisplayMode { Width = screen.Width, Height = screen.Height };
            }
        }

        public Viewport Viewport { get { return new Viewport { Width = Target.Width, Height = Target.Height, MaxDepth = 1 }; } }
        public SamplerState[] SamplerStates { get; private set; }
        public BlendState BlendState { get; set; }
        /// <summary>
        /// RasterizerState and DepthStencilState are only stored in this stub: nothing culls or
        /// depth-tests. In XNA, setting them changes how the device draws.
        /// </summary>
        public RasterizerState RasterizerState { get; set; }
        public DepthStencilState DepthStencilState { get; set; }

        public void Clear(Color color) { Target.Graphics.Clear(Texture2D.ToDrawing(color)); }

        /// <summary>Draws into the given target from now on; null goes back to the back buffer.</summary>
        public void SetRenderTarget(RenderTarget2D renderTarget) { Target = renderTarget ?? BackBuffer; }
    }

    public class SpriteBatch
    {
        readonly GraphicsDevice device;
        System.Drawing.Graphics g;
        BlendState blend;
        bool wrap;

        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        public void Begin(SpriteSortMode sortMode, BlendState blendState)
        {
            Begin(sortMode, blendState, null, null, null, null);
        }

        public void Begin(SpriteSortMode sortMode, BlendState blendState, SamplerState samplerState, DepthStencilState depthStencilState, RasterizerState rasterizerState)
        {
            Begin(sortMode, blendState, samplerState, depthStencilState, rasterizerState, null);
        }

        /// <summary>The effect is not applied: no shader runs here.</summary>
        public void Begin(SpriteSortMode sortMode, BlendState blendState, SamplerState samplerState, DepthStencilState depthStencilState, RasterizerState rasterizerState, Effect effect)
        {
            // The sort mode is ignored. Each sprite is drawn at once, in call order, and
            // layerDepth never orders them, unlike XNA, which sorts the batch for BackToFront,
            // FrontToBack and Texture.
            blend = blendState ?? BlendState.AlphaBlend;
            wrap = samplerState == SamplerState.LinearWrap;
            g = device.Target.Graphics;
            g.InterpolationMode = InterpolationMode.Bilinear;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.CompositingMode = blend == BlendState.Opaque ? CompositingMode.SourceCopy : CompositingMode.SourceOver;
        }

        /// <summary>
        /// Nothing is flushed here, since every sprite has already been drawn. In XNA, a Deferred
        /// batch is drawn only at End.
        /// </summary>
        public void End() { g = null; }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, Vector2.Zero, new Vector2(1), SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color, 0, Vector2.Zero, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Vector2 scale = new Vector2(destinationRectangle.Width / (float)source.Width, destinationRectangle.Height / (float)source.Height);
            Draw(texture, new Vector2(destinationRectangle.X, destinationRectangle.Y), source, color, rotation, origin, scale, effects, layerDepth);
        }

        /// <summary>
        /// Draws the source rectangle, in texture pixels, placed by position, rotation, origin,
        /// scale and flip. With a wrapping sampler, a source rectangle past the texture's edge
        /// repeats the texture.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Place(position, rotation, origin, scale, effects, source.Width, source.Height);
            Bitmap image = texture.Bitmap;
            ImageAttributes attributes = Tint(color, blend == BlendState.Additive);
            if (attributes != null && !(texture is RenderTarget2D))
            {
                image = texture.Tinted(color, blend == BlendState.Additive, attributes);
                attributes.Dispose();
                attributes = null;
            }
            using (attributes)
            {
                int tw = wrap ? texture.Width : int.MaxValue, th = wrap ? texture.Height : int.MaxValue;
                for (int y = 0; y < source.Height; )
                {
                    int sy = wrap ? Mod(source.Y + y, th) : source.Y + y, h = Math.Min(source.Height - y, th - sy);
                    for (int x = 0; x < source.Width; )
                    {
                        int sx = wrap ? Mod(source.X + x, tw) : source.X + x, w = Math.Min(source.Width - x, tw - sx);
                        g.DrawImage(image, new System.Drawing.Rectangle(x, y, w, h), sx, sy, w, h, GraphicsUnit.Pixel, attributes);
                        x += w;
                    }
                    y += h;
                }
            }
            g.ResetTransform();
        }

        /// <summary>Draws each character from the font's glyph images, tinted by the color.
        /// Strings are drawn in their color whatever the blend state.</summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Vector2 size = effects == SpriteEffects.None ? Vector2.Zero : spriteFont.MeasureString(text);
            Place(position, rotation, origin, scale, effects, size.X, size.Y);
            using (ImageAttributes attributes = Tint(color, false))
            {
                int x = 0;
                foreach (char c in text)
                {
                    Bitmap glyph = spriteFont.Glyph(c);
                    g.DrawImage(glyph, new System.Drawing.Rectangle(x, 0, glyph.Width, glyph.Height), 0, 0, glyph.Width, glyph.Height, GraphicsUnit.Pixel, attributes);
                    x += glyph.Width;
                }
            }
            g.ResetTransform();
        }

        static int Mod(int value, int n) { return (value % n + n) % n; }

        void Place(Vector2 position, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float width, float height)
        {
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform(rotation * 180f / MathHelper.Pi);
            g.ScaleTransform(scale.X, scale.Y);
            g.TranslateTransform(-origin.X, -origin.Y);
            if ((effects & SpriteEffects.FlipHorizontally) != 0) { g.TranslateTransform(width, 0); g.ScaleTransform(-1, 1); }
            if ((effects & SpriteEffects.FlipVertically) != 0) { g.TranslateTransform(0, height); g.ScaleTransform(1, -1); }
        }

        /// <summary>
        /// Multiplies by the tint; null for white. Additive blending is approximated by leaving
        /// black out: a pixel's opacity is the sum of its tinted channels.
        /// </summary>
        static ImageAttributes Tint(Color color, bool additive)
        {
            if (!additive && color.R == 255 && color.G == 255 && color.B == 255 && color.A == 255) return null;
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f, a = color.A / 255f;
            ColorMatrix matrix = new ColorMatrix { Matrix00 = r, Matrix11 = g, Matrix22 = b, Matrix33 = a };
            if (additive)
            {
                matrix.Matrix03 = r; matrix.Matrix13 = g; matrix.Matrix23 = b; matrix.Matrix33 = 0;
            }
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix);
            return attributes;
        }
    }

    /// <summary>A System.Drawing font, drawn from a white image of each character.</summary>
    public class SpriteFont
    {
        internal readonly Font Font;
        readonly Dictionary<char, Bitmap> glyphs = new Dictionary<char, Bitmap>();
        static readonly System.Drawing.Graphics Measurer = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));

        internal SpriteFont(Font font) { Font = font; }

        public Vector2 MeasureString(string text)
        {
            SizeF size = Measurer.MeasureString(text, Font, PointF.Empty, StringFormat.GenericTypographic);
            return new Vector2(size.Width, size.Height);
        }

        internal Bitmap Glyph(char c)
        {
            Bitmap glyph;
            if (!glyphs.TryGetValue(c, out glyph))
            {
                Vector2 size = MeasureString(c.ToString());
                glyph = new Bitmap(Math.Max(1, (int)Math.Ceiling(size.X)), Math.Max(1, (int)Math.Ceiling(size.Y)));
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(glyph))
                    g.DrawString(c.ToString(), Font, Brushes.White, 0, 0, StringFormat.GenericTypographic);
                glyphs.Add(c, glyph);
            }
            return glyph;
        }
    }

    public class EffectParameter
    {
        internal object Value;

        /// <summary>
        /// The value is only stored, and no shader reads it in this stub, unlike XNA, which sets
        /// the parameter on the effect's shader.
        /// </summary>
        public void SetValue(float value) { Value = value; }
        public void SetValue(float[] value) { Value = value; }
        public void SetValue(Vector2[] value) { Value = value; }
        public void SetValue(Texture2D value) { Value = value; }
    }

    public class EffectTechnique { }

    public class EffectParameterCollection : Dictionary<string, EffectParameter>
    {
        /// <summary>Null for a name that the effect doesn't declare, as in XNA.</summary>
        public new EffectParameter this[string name] { get { EffectParameter p; TryGetValue(name, out p); return p; } }
    }

    public class EffectTechniqueCollection : Dictionary<string, EffectTechnique>
    {
        public new EffectTechnique this[string name] { get { EffectTechnique t; TryGetValue(name, out t); return t; } }
    }

    public class Effect
    {
        /// <summary>
        /// Reads what an .fx source declares: each technique, and each global variable outside a
        /// block (samplers, static and const values aside) as a parameter.
        /// </summary>
        internal Effect(string source)
        {
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
            source = Regex.Replace(source, @"/\*.*?\*/|//[^\n]*|^\s*#[^\n]*", "", RegexOptions.Singleline | RegexOptions.Multiline);
            int depth = 0;
            string statement = "";
            foreach (char c in source)
            {
                if (c == '{' && depth++ == 0 || c == ';' && depth == 0)
                {
                    Declare(statement, c == ';');
                    statement = "";
                }
                else if (c == '}') depth--;
                else if (depth == 0) statement += c;
            }
        }

        void Declare(string statement, bool variable)
        {
            Match technique = Regex.Match(statement, @"^\s*technique\w*\s+(\w+)");
            if (technique.Success) Techniques.Add(technique.Groups[1].Value, new EffectTechnique());
            Match declaration = Regex.Match(statement, @"^\s*(?:(?:uniform|extern|shared)\s+)*(\w+)\s+(\w+)\s*(\[|:|=|$)");
            string type = declaration.Groups[1].Value;
            if (variable && declaration.Success && !type.StartsWith("sampler", StringComparison.OrdinalIgnoreCase) && type != "static" && type != "const")
                Parameters.Add(declaration.Groups[2].Value, new EffectParameter());
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        /// <summary>
        /// Left null unless it is set, whereas an XNA effect starts with its first technique
        /// current.
        /// </summary>
        public EffectTechnique CurrentTechnique { get; set; }
    }

    public class DirectionalLight
    {
        public bool Enabled { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 SpecularColor { get; set; }
    }

    /// <summary>Only World, View, Projection and DiffuseColor are used: faces are filled flat.</summary>
    public class BasicEffect : Effect
    {
        internal BasicEffect() : base("")
        {
            DirectionalLight0 = new DirectionalLight();
            DirectionalLight1 = new DirectionalLight();
            DirectionalLight2 = new DirectionalLight();
        }

        public bool LightingEnabled { get; set; }
        public DirectionalLight DirectionalLight0 { get; private set; }
        public DirectionalLight DirectionalLight1 { get; private set; }
        public DirectionalLight DirectionalLight2 { get; private set; }
        public Vector3 DiffuseColor { get; set; }
        public float SpecularPower { get; set; }
        public Vector3 SpecularColor { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
    }

    public class ModelMesh
    {
        readonly GraphicsDevice device;
        readonly List<Vector3> vertices;
        readonly List<int[]> faces;

        internal ModelMesh(GraphicsDevice device, List<Vector3> vertices, List<int[]> faces, ModelBone parentBone)
        {
            this.device = device;
            this.vertices = vertices;
            this.faces = faces;
            ParentBone = parentBone;
            Effects = new List<Effect> { new BasicEffect() };
        }

        public ModelBone ParentBone { get; private set; }
        public List<Effect> Effects { get; private set; }

        /// <summary>Projects each face through the effect's World × View × Projection onto the
        /// current target and fills it with the effect's DiffuseColor.</summary>
        public void Draw()
        {
            Viewport viewport = device.Viewport;
            System.Drawing.Graphics g = device.Target.Graphics;
            g.CompositingMode = CompositingMode.SourceOver;
            foreach (BasicEffect effect in Effects)
            {
                Vector3 c = effect.DiffuseColor;
                Color color = device.BlendState == BlendState.Additive ? new Color(c.X, c.Y, c.Z, c.X + c.Y + c.Z) : new Color(c.X, c.Y, c.Z);
                using (SolidBrush brush = new SolidBrush(Texture2D.ToDrawing(color)))
                    foreach (int[] face in faces)
                    {
                        PointF[] points = new PointF[face.Length];
                        for (int i = 0; i < face.Length; i++)
                        {
                            Vector3 p = viewport.Project(vertices[face[i]], effect.Projection, effect.View, effect.World);
                            points[i] = new PointF(p.X, p.Y);
                        }
                        // Faces are filled in .obj order with no depth test or back-face culling.
                        // A later face covers an earlier one whatever its depth, unlike XNA
                        // drawing with a depth buffer enabled.
                        g.FillPolygon(brush, points);
                    }
            }
        }
    }

    /// <summary>A model read from a Wavefront .obj (v and f lines): one bone and one mesh.</summary>
    public class Model
    {
        internal Model(GraphicsDevice device, string obj)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<int[]> faces = new List<int[]>();
            foreach (string line in obj.Split('\n'))
            {
                string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 4 && parts[0] == "v")
                {
                    float[] v = Array.ConvertAll(parts, p => p == "v" ? 0 : float.Parse(p, CultureInfo.InvariantCulture));
                    vertices.Add(new Vector3(v[1], v[2], v[3]));
                }
                else if (parts.Length > 3 && parts[0] == "f")
                {
                    int[] face = new int[parts.Length - 1];
                    for (int i = 1; i < parts.Length; i++)
                        face[i - 1] = int.Parse(parts[i].Split('/')[0]) - 1;
                    faces.Add(face);
                }
            }
            Bones = new List<ModelBone> { new ModelBone() };
            Meshes = new List<ModelMesh> { new ModelMesh(device, vertices, faces, Bones[0]) };
        }

        public List<ModelBone> Bones { get; private set; }
        public List<ModelMesh> Meshes { get; private set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            // Only the single bone's identity is written, and any further slots are left
            // untouched. XNA composes each bone's transform with its parents' into every slot.
            destinationBoneTransforms[0] = Matrix.Identity;
        }
    }
}
