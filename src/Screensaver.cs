/*
 * Runs a screensaver as an XNA game, either fullscreen at the desktop display mode or, when given
 * a parent window handle, embedded as a child window for preview. Initialize reads option flags
 * from the registry through LoadSettings, then builds the particle system and its GaussianBlur
 * when animation is on. LoadContent uses the same flags to pick textures and effects from the
 * embedded Resource1 resources. Each Update advances the shimmer offsets, the text spin and the
 * particles. Each Draw composes the background, two rings of circling text, and either particles
 * or shimmer strips, optionally into a render target that is then drawn through a gamma shader.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Imaging;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Win32;

namespace DXScreensaver
{
	public class Screensaver : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Win32 user32 imports used only to embed the game window inside the preview parent
		/// window.
		/// </summary>
		static public class Natives
		{
			/// <summary>
			/// Standard Win32 values: the window-style slot index for SetWindowLong and the
			/// child-window style bit.
			/// </summary>
			public const int GWL_STYLE = -16;
			public const int WS_CHILD =0x40000000;

			/// <summary>
			/// Sequential layout keeps the four ints in the order the Win32 RECT expects for
			/// marshaling.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public struct RECT
			{
				public int left;
				public int top;
				public int right;
				public int bottom;
			}

			[DllImport("user32.dll")]
			public static extern void SetWindowLong(IntPtr hWnd, int nIndex, int nNewIndex);

			[DllImport("user32.dll")]
			public static extern bool GetClientRect(IntPtr hWnd, ref RECT rect);

			[DllImport("user32.dll")]
			public static extern void MoveWindow(IntPtr hwnd, int x, int y, int width, int height, bool repaint);

			[DllImport("user32.dll")]
			public static extern void SetParent(IntPtr childHwnd, IntPtr parentHwnd);

			[DllImport("user32.DLL")]
			public static extern bool IsWindowVisible(IntPtr hWnd);
			
			[DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]      
			public static extern IntPtr GetParent(IntPtr hWnd);
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so graphics and Content exist before the
		/// mode is chosen. A zero handle keeps fullscreen mode, and any other handle switches to
		/// preview inside that window.
		/// </summary>
		public Screensaver(IntPtr hwnd)
			: this()
        {
            _parentHwnd = hwnd;
            if(_parentHwnd != IntPtr.Zero)
            {
                _previewMode = true;
            }
        }



		private IntPtr _parentHwnd = IntPtr.Zero;
		/// <summary>
		/// Public because InputManager casts its game to Screensaver to read this flag.
		/// </summary>
		public bool _previewMode = false;	

		Texture2D background;
		Texture2D shimmer;
		SpriteFont font;
		float textSpin = 0;
		bool LogOnce = false;

		Particles particles;
		GaussianBlur gaussianBlur;
		Effect Blur;
		Effect gammaShader;
		RenderTarget2D target;


		/// <summary>
		/// These defaults match the no-registry-key case in LoadSettings, which can only clear them
		/// (performance only set), so LoadSettings must run once, before they are read.
		/// </summary>
		bool stdScreen = true;
		bool hires = true;
		bool animated = true;
		bool performance = false;
		/// <summary>
		/// Vertical start offsets of the two shimmer strips, as fractions of the shimmer texture
		/// height, kept in [0, 1) by Update.
		/// </summary>
		float shim1 = 0.1f;
		float shim2 = 0.6f;
		bool gammacorrect = true;
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
		public static InputManager inputManager;		

		/// <summary>
		/// Content reads from Resource1's ResourceManager, so every Content.Load name below must be
		/// one of the Resource1 resource names.
		/// </summary>
		public Screensaver()
		{
			graphics = new GraphicsDeviceManager(this);
			Content = new Microsoft.Xna.Framework.Content.ResourceContentManager(Services, Resource1.ResourceManager);
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>

		protected override void Initialize()
		{
			// Fullscreen copies the desktop format and size into the back buffer, so
			// PreferredBackBufferWidth and Height later equal the screen size used by Draw and the
			// render targets.
			if(!_previewMode)
			{
				graphics.PreferredBackBufferFormat = graphics.GraphicsDevice.DisplayMode.Format;

				graphics.PreferredBackBufferWidth = graphics.GraphicsDevice.DisplayMode.Width;
				graphics.PreferredBackBufferHeight = graphics.GraphicsDevice.DisplayMode.Height;
				graphics.IsFullScreen = true;
				IsMouseVisible = false;
				graphics.ApplyChanges();
			}
			else
			{
				graphics.IsFullScreen = false;
                
                IsMouseVisible = true;

				
				graphics.ApplyChanges();
				// Embeds only while the parent is visible. SetParent and the WS_CHILD style make
				// it a child window, and MoveWindow fills the parent's client area; GetClientRect
				// reports left and top as 0, so right and bottom serve as width and height.
				if(Natives.IsWindowVisible(_parentHwnd))
                {
					Natives.RECT parent = new Natives.RECT();
					Natives.GetClientRect(_parentHwnd, ref parent);
					Natives.SetParent(Window.Handle, _parentHwnd);
					Natives.SetWindowLong(Window.Handle, Natives.GWL_STYLE, Natives.WS_CHILD);
					Natives.MoveWindow(Window.Handle, parent.left, parent.top, parent.right, parent.bottom, false);
               }
			}
			// CheckExit runs from WinForms events on the game window itself, found through
			// Control.FromHandle, not from the component's Update.
			inputManager = new InputManager(this);
			Components.Add(inputManager);
			Control window = Control.FromHandle(Window.Handle);
			window.KeyDown += delegate { InputManager.CheckExit(); };
			window.MouseMove += delegate { InputManager.CheckExit(); };
			graphics.PreferMultiSampling = true;
			// Must run before the animated check just below and before base.Initialize, which
			// leads to LoadContent, since both read the flags it sets.
			LoadSettings();
			if(animated)
			{
				gaussianBlur = new GaussianBlur();
				gaussianBlur.graphics = graphics.GraphicsDevice;
				// The kernel computed here is replaced before every blur pass in
				// Particles.RenderParticles.
				gaussianBlur.ComputeKernel(4, 2.0f);
				// The particle system gets the shared blur and the performance flag. gammacorrect
				// is copied after construction, so it holds the loaded setting.
				particles = new Particles(Content, graphics,gaussianBlur, performance);
				particles.gammacorrect = gammacorrect;
			}
			base.Initialize();
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);

			string textureName;
			// The name is built from three flags, e.g. stdScreen false, hires true, gammacorrect
			// true gives "secScreenhrgamma"; all eight combinations exist as Resource1 entries.
			if(stdScreen) textureName = "stdScreen"; else textureName = "secScreen";
			if(hires) textureName += "hr"; 
			if(gammacorrect) textureName += "gamma";
			background = Content.Load<Texture2D>(textureName);
			shimmer = Content.Load<Texture2D>("shimmer");
			if(animated)
			{
				Blur = Content.Load<Effect>("GaussianBlur");
				// The blur's effect is set only here, so PerformGaussianBlur cannot run before
				// LoadContent.
				gaussianBlur.effect = Blur;
			}
			// The font exists only in hires mode, and Draw reads it only inside its hires branch.
			if(hires) font = Content.Load<SpriteFont>("Font");
			graphics.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
			if(gammacorrect)
			{
				gammaShader = Content.Load<Effect>("GammaCorrect");
				// The gamma render target matches the back buffer size, so the final full-screen
				// draw in Draw copies it one to one.
				gammaShader.Parameters["Gamma"].SetValue(2.0f);
				gammaShader.Parameters["Brightness"].SetValue(1.6f);
				gammaShader.Parameters["Saturation"].SetValue(0.7f);
				target = new RenderTarget2D(graphics.GraphicsDevice, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
			}

		}

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			if(_previewMode)
			{
				// In preview mode the saver closes itself once the parent window is hidden.
				if(!Natives.IsWindowVisible(_parentHwnd))
					this.Exit();
			}

			// The offsets advance per update, not per second: shim1 wraps after 2500 updates and
			// shim2 after about 1667, e.g. 0.9998 + 0.0004 = 1.0002 becomes 0.0002.
			shim1+= 0.0004f;
			shim2 += 0.0006f;
			if(shim1 >= 1.0f) shim1 --;
			if(shim2 >= 1.0f) shim2 --;
			if(animated)
			{
				particles.Update(gameTime);
			}
			if(hires)
			{
				// textSpin stays in [0, 2π) and sets the starting angle of the outer text ring
				// and, negated, of the inner ring.
				textSpin += 0.002f;
				if(textSpin >= MathHelper.Pi * 2) textSpin -= MathHelper.Pi * 2;
			}

			base.Update(gameTime);
		}

		/// <summary>
		/// With no key, every option but Performance is on. With the key, an option stays on only if
		/// its registry value is present and matches the expected text exactly, so a missing value
		/// turns that option off. Performance likewise turns on only on an exact match.
		/// </summary>
		void LoadSettings()
		{
			RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\DXHRInGameScreenSaver");
			if(rk == null)
			{
				hires = true;
				animated = true;
				stdScreen = true;
				performance = false;
				gammacorrect = true;
			}
			else
			{
				// A missing value casts to null and compares unequal, clearing the flag; a value
				// stored as a non-string type makes the cast throw InvalidCastException.
				if((string)rk.GetValue("text3") != "HighRez") hires = false;
				if((string)rk.GetValue("text2") != "Animated") animated = false;
				if((string)rk.GetValue("text") != "StandardScreen") stdScreen = false;
				if((string)rk.GetValue("text4") == "Performance") performance = true;
				if((string)rk.GetValue("text5") != "Gamma") gammacorrect = false;
				rk.Close();
			}
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
			// Particle rendering runs before the scene. With gamma correction the whole scene is
			// then drawn into target and reaches the screen only through gammaShader at the end of
			// Draw.
			if(animated) particles.RenderParticles(spriteBatch);

			if(!gammacorrect)
				GraphicsDevice.Clear(Color.Black);
			else
			{
				GraphicsDevice.SetRenderTarget(target);
			}

			int w = graphics.PreferredBackBufferWidth,h = graphics.PreferredBackBufferHeight;
			int sx = shimmer.Height, wx = shimmer.Width;
			// af is the width of a background slice with the screen's aspect ratio. For a
			// 1920x1080 screen and a 2048x1024 background, af = 1820, the slice starts at x = 114,
			// and both scale factors come to about 1.055, so the crop is centered and uniformly
			// scaled.
			int af = (int)((float)w / h * background.Height);
			spriteBatch.Begin(SpriteSortMode.Immediate,BlendState.Opaque, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone);
			spriteBatch.Draw(background, Vector2.Zero, new Rectangle((background.Width - af) / 2, 0, af, background.Height), Color.LightGray, 0.0f, Vector2.Zero, new Vector2((float)w / af, (float)h / background.Height), SpriteEffects.None, 0);
			spriteBatch.End();
			if(hires)
			{
				// s scales text relative to a 1080-line screen, and yr converts a radius of 535
				// background pixels to screen pixels. orig is the shared ring center at 68.21% of
				// the screen height.
				float s = h / 1080.0f;
				float yr = 535 * ((float)h / background.Height);
				Vector2 orig = new Vector2(w / 2, h * 0.6821f);
				string txt = DateTime.Now.ToLongDateString() + " - " + DateTime.Now.ToLongTimeString() + " - " + Environment.OSVersion.VersionString + " - "
					+ Environment.MachineName + " - " + Environment.StackTrace;

				string txt2 = Environment.UserDomainName + " - " + Environment.UserName + " - " + Environment.StackTrace;
				// angleadd = charlength / (2π·yr)·2π, i.e. charlength / yr, the arc angle one
				// character takes; e.g. charlength 20 and yr 500 give 0.04 radians per character.
				float charlength = font.MeasureString("W").X * 0.5f * s;
				float angleadd = charlength / (MathHelper.Pi * 2 * yr) * 2 * MathHelper.Pi;
				float textRot = textSpin;
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
				foreach(char c in txt)
				{
					// Each character sits on the circle at (sin, cos) of its angle and is rotated
					// by the negated angle so it follows the ring; the loop stops after one full
					// turn, so text longer than the circumference is cut off.
					spriteBatch.DrawString(font, c.ToString(),new Vector2(orig.X + (float)(Math.Sin(textRot) * yr), orig.Y + (float)(Math.Cos(textRot) * yr)), new Color(0.05f,0.05f,0.05f), -textRot, new Vector2(charlength / 2), new Vector2(0.6f * s), SpriteEffects.None, 0);
					textRot += angleadd;
					if(textRot > textSpin + MathHelper.Pi * 2) break;
				}

				// The inner ring has a smaller radius and a smaller character step, and starts at
				// -textSpin, so it turns the opposite way from the outer ring.
				yr = 480 * ((float)h / background.Height);
				charlength = font.MeasureString("W").X * 0.4f * s;
				angleadd = charlength / (MathHelper.Pi * 2 * yr) * 2 * MathHelper.Pi;
				textRot = -textSpin;
				foreach(char c in txt2)
				{
					spriteBatch.DrawString(font, c.ToString(),new Vector2(orig.X + (float)(Math.Sin(textRot) * yr), orig.Y + (float)(Math.Cos(textRot) * yr)), new Color(0.05f,0.05f,0.05f), -textRot, new Vector2(charlength / 2), new Vector2(0.5f * s), SpriteEffects.None, 0);
					textRot += angleadd;
					if(textRot > -textSpin + MathHelper.Pi * 2) break;
				}

				spriteBatch.End();
			}
 
			// Without animation, two shimmer strips are drawn instead, each a source slice 1.5
			// texture widths tall starting at shim·height. The LinearWrap sampler lets the slice
			// run past the texture's bottom edge. The x = -5 offset and 1.01 width scale overlap
			// the screen edges, and the second strip is mirrored.
			if(animated) particles.Draw(spriteBatch);
			else {
				spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.Additive, SamplerState.LinearWrap, DepthStencilState.Default, RasterizerState.CullNone);
				spriteBatch.Draw(shimmer, new Vector2( - 5,0),new Rectangle(0, (int)(shim1* sx),wx,(int)(wx * 1.5f)),Color.White,0.0f,Vector2.Zero,new Vector2(w * 1.01f / wx, h / (wx * 1.5f)),SpriteEffects.None,0);
				spriteBatch.Draw(shimmer, new Vector2( - 5,0),new Rectangle(0, (int)(shim2 * sx) ,wx,(int)(wx * 1.5f)),Color.White,0.0f,Vector2.Zero,new Vector2(w * 1.01f / wx , h / (wx * 1.5f)),SpriteEffects.FlipHorizontally,0);
				spriteBatch.End();
			}

			if(gammacorrect)
			{
				// Switches back to the back buffer and draws the finished scene through
				// gammaShader in one full-screen pass.
				GraphicsDevice.SetRenderTarget(null);
				GraphicsDevice.Clear(Color.Black);
				spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, gammaShader);
				spriteBatch.Draw(target,Vector2.Zero,Color.White);
				spriteBatch.End();
			}
			base.Draw(gameTime);
		}
	}

	/// <summary>
	/// Keeps a normalized 1D Gaussian kernel and matching horizontal and vertical texel offsets.
	/// Before PerformGaussianBlur, set effect and graphics, then call ComputeKernel and
	/// ComputeOffsets in that order, since the offset arrays are sized from the kernel's radius.
	/// </summary>
	public class GaussianBlur
	{
		public Effect effect;
		private int radius;
		private float amount;
		private float sigma;
		private float[] kernel;
		private Vector2[] offsetsHoriz;
		private Vector2[] offsetsVert;

		public GraphicsDevice graphics; 

		public int Radius { get { return radius; } }
		public float Amount { get { return amount; } }
		public float Sigma { get { return sigma; } }
		public float[] Kernel { get { return kernel; } }
		public Vector2[] TextureOffsetsX { get { return offsetsHoriz; } }
		public Vector2[] TextureOffsetsY { get { return offsetsVert; } }

		public GaussianBlur()
		{
		}

		public GaussianBlur(ContentManager Content)
		{
			effect = Content.Load<Effect>("GaussianBlur");
		}

		/// <summary>
		/// Computes gaussian blur filter weights.
		/// </summary>
		/// <param name="blurRadius">Specifies the number of pixels that are taken into account
		/// when performing the blur. A larger value will create a more blurred image but
		/// will take longer to compute.</param>
		/// <param name="blurAmount">Specifies the amount of blur to be applied. A larger value
		/// means more blur.</param>
		public void ComputeKernel(int blurRadius, float blurAmount)
		{
			// sigma = radius / amount, e.g. radius 2 and amount 0.7 give sigma ≈ 2.86. Both should
			// be positive: zero radius or zero amount yields NaN weights. The kernel has 2·radius
			// + 1 taps.
			radius = blurRadius;
			amount = blurAmount;

			kernel = null;
			kernel = new float[radius * 2 + 1];
			sigma = radius / amount;

			float twoSigmaSquare = 2.0f * sigma * sigma;
			float sigmaRoot = (float)Math.Sqrt(twoSigmaSquare * Math.PI);
			float total = 0.0f;
			float distance = 0.0f;
			int index = 0;

			for (int i = -radius; i <= radius; ++i)
			{
				distance = i * i;
				index = i + radius;
				kernel[index] = (float)Math.Exp(-distance / twoSigmaSquare) / sigmaRoot;
				total += kernel[index];
			}

			// Dividing by the sum makes the weights total 1, so the sigmaRoot factor cancels. E.g.
			// radius 1 and amount 1 give weights 0.274, 0.452, 0.274.
			for (int i = 0; i < kernel.Length; ++i)
				kernel[i] /= total;
		}

		/// <summary>
		/// Computes texture-coordinate offsets to be used inside the GaussianBlur.fx pixel shader.
		/// </summary>
		/// <param name="textureWidth">Texture width of the texture to be used in GaussianBlur.fx</param>
		/// <param name="textureHeight">Texture height of the texture to be used in GaussianBlur.fx</param>
		public void ComputeOffsets(float textureWidth, float textureHeight)
		{
			offsetsHoriz = null;
			offsetsHoriz = new Vector2[radius * 2 + 1];
			offsetsVert = null;
			offsetsVert = new Vector2[radius * 2 + 1];

			int index = 0;
			// Offsets are whole texels in texture coordinates; e.g. width 960 and radius 2 give x
			// offsets from -2/960 to 2/960.
			float xOffset = 1.0f / textureWidth;
			float yOffset = 1.0f / textureHeight;

			for (int i = -radius; i <= radius; ++i)
			{
				index = i + radius;
				offsetsHoriz[index] = new Vector2(i * xOffset, 0.0f);
				offsetsVert[index] = new Vector2(0.0f, i * yOffset);
			}
		}

		/// <summary>
		/// Performs a 2-pass Gaussian Blur using the GaussianBlur.fx Effect.
		/// 1st pass: Texture --> RenderTarget1 (Horizontal pass -- only blurs pixels along the x-axis)
		/// 2nd pass: RenderTarget1 --> RenderTarget2 (Vertical pass -- only blurs pixels along the y-axis)
		/// </summary>
		/// <param name="srcTexture">Source texture you wish to blur.</param>
		/// <param name="renderTarget1">Temporary rendertarget that receives the pixels after the 
		/// horizontal pass.</param>
		/// <param name="renderTarget2">Destination rendertarget that receives the pixels after the
		/// vertical pass.</param>
		/// <param name="spriteBatch">SpriteBatch used to draw fullscreen quads that perform the blurring.</param>
		public void PerformGaussianBlur(
			Texture2D srcTexture,
			RenderTarget2D renderTarget1,
			RenderTarget2D renderTarget2,
			SpriteBatch spriteBatch)
		{
			if (effect == null)
				throw new InvalidOperationException("GaussianBlur.fx effect not loaded.");

			Texture2D outputTexture = null;

			//Pass #1 - Performs horizontal blurring on renderTarget1
			graphics.SetRenderTarget(renderTarget1);

			effect.CurrentTechnique = effect.Techniques["GaussianBlur"];
			// Parameter names must match those in the GaussianBlur effect. The source is drawn at
			// the origin unscaled, so the targets should be the same size as the source.
			effect.Parameters["weights"].SetValue(kernel);
			effect.Parameters["colorMapTexture"].SetValue(srcTexture);

			effect.Parameters["offsets"].SetValue(offsetsHoriz);

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);
			spriteBatch.Draw(srcTexture, Vector2.Zero, Color.White);
			spriteBatch.End();

			//Pass #2 - Performs vertical blurring on renderTarget2
			graphics.SetRenderTarget(renderTarget2);

			// The horizontal result becomes the input of the vertical pass. renderTarget2 is still
			// bound on return, so the caller must reset the render target.
			outputTexture = renderTarget1;

			effect.Parameters["colorMapTexture"].SetValue(outputTexture);
			effect.Parameters["offsets"].SetValue(offsetsVert);

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);
			spriteBatch.Draw(outputTexture, Vector2.Zero, Color.White);
			spriteBatch.End();
		}
	}

	/// <summary>
	/// Creates the ResourceManager over the embedded "DXScreensaver.Resource1" resources on first
	/// access and reuses it. Each byte-array property returns the raw resource of the same name,
	/// which Screensaver's ResourceContentManager loads by those names. A null Culture means the
	/// current UI culture is used.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resource1
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resource1()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((object.ReferenceEquals(resourceMan, null)))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DXScreensaver.Resource1", typeof(Resource1).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		/// A name absent from the resources gives null from GetObject, and the cast passes that
		/// null through.
		/// </summary>
		internal static byte[] Font
		{
			get
			{
				object obj = ResourceManager.GetObject("Font", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] GammaCorrect
		{
			get
			{
				object obj = ResourceManager.GetObject("GammaCorrect", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] GaussianBlur
		{
			get
			{
				object obj = ResourceManager.GetObject("GaussianBlur", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle01
		{
			get
			{
				object obj = ResourceManager.GetObject("particle01", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle02
		{
			get
			{
				object obj = ResourceManager.GetObject("particle02", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle03
		{
			get
			{
				object obj = ResourceManager.GetObject("particle03", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle04
		{
			get
			{
				object obj = ResourceManager.GetObject("particle04", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle05
		{
			get
			{
				object obj = ResourceManager.GetObject("particle05", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle06
		{
			get
			{
				object obj = ResourceManager.GetObject("particle06", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle07
		{
			get
			{
				object obj = ResourceManager.GetObject("particle07", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle08
		{
			get
			{
				object obj = ResourceManager.GetObject("particle08", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] particle09
		{
			get
			{
				object obj = ResourceManager.GetObject("particle09", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] secScreen
		{
			get
			{
				object obj = ResourceManager.GetObject("secScreen", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] secScreengamma
		{
			get
			{
				object obj = ResourceManager.GetObject("secScreengamma", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] secScreenhr
		{
			get
			{
				object obj = ResourceManager.GetObject("secScreenhr", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] secScreenhrgamma
		{
			get
			{
				object obj = ResourceManager.GetObject("secScreenhrgamma", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] shimmer
		{
			get
			{
				object obj = ResourceManager.GetObject("shimmer", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] stdScreen
		{
			get
			{
				object obj = ResourceManager.GetObject("stdScreen", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] stdScreengamma
		{
			get
			{
				object obj = ResourceManager.GetObject("stdScreengamma", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] stdScreenhr
		{
			get
			{
				object obj = ResourceManager.GetObject("stdScreenhr", resourceCulture);
				return ((byte[])(obj));
			}
		}

		internal static byte[] stdScreenhrgamma
		{
			get
			{
				object obj = ResourceManager.GetObject("stdScreenhrgamma", resourceCulture);
				return ((byte[])(obj));
			}
		}
	}
}
