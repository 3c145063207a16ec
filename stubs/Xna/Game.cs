// Stand-in for XNA Framework 4.0 (Microsoft.Xna.Framework), which can't be had here: the game
// loop, its window (a Windows Forms Form) and the components, with the members the saver calls.
// It is no renderer: drawing goes through System.Drawing in Graphics.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime() { }
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; private set; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : Collection<GameComponent> { }

    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider) { services[type] = provider; }
        public object GetService(Type type)
        {
            object provider;
            return services.TryGetValue(type, out provider) ? provider : null;
        }
    }

    /// <summary>
    /// The game's window: it shows the back buffer stretched to its client area. It has no frame
    /// of its own: the saver runs it full screen or, in a preview, strips the frame with a window
    /// style (WS_CHILD) that X has no counterpart for.
    /// </summary>
    class GameForm : Form
    {
        internal System.Drawing.Bitmap Image;

        public GameForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            StartPosition = FormStartPosition.Manual;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Image != null)
                e.Graphics.DrawImage(Image, ClientRectangle);
        }

        // The keyboard state is brought up to date before the window's key events are raised.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Keyboard.Pressed.Add((Input.Keys)e.KeyCode);
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Keyboard.Pressed.Remove((Input.Keys)e.KeyCode);
            base.OnKeyUp(e);
        }
    }

    public class GameWindow
    {
        internal readonly GameForm Form = new GameForm();

        public IntPtr Handle { get { return Form.Handle; } }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        bool exiting;
        internal GraphicsDeviceManager graphicsDeviceManager;

        public Game()
        {
            Window = new GameWindow();
            Components = new GameComponentCollection();
            Services = new GameServiceContainer();
            Window.Form.FormClosed += delegate { exiting = true; };
        }

        public GameWindow Window { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsDeviceManager.GraphicsDevice; } }

        public bool IsMouseVisible
        {
            get { return mouseVisible; }
            set
            {
                if (value != mouseVisible)
                    if (value) Cursor.Show(); else Cursor.Hide();
                mouseVisible = value;
            }
        }

        bool mouseVisible = true;

        /// <summary>
        /// Initializes, shows the window, then updates and draws about 60 times a second with the
        /// real elapsed time until Exit is called or the window is closed.
        /// </summary>
        public void Run()
        {
            Initialize();
            Window.Form.Show();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            while (!exiting)
            {
                Application.DoEvents();
                if (exiting) break;
                TimeSpan now = clock.Elapsed;
                GameTime gameTime = new GameTime(now, now - last);
                last = now;
                Update(gameTime);
                if (exiting) break;
                Draw(gameTime);
                Window.Form.Image = GraphicsDevice.BackBuffer.Bitmap;
                Window.Form.Refresh();
                TimeSpan rest = FrameTime - (clock.Elapsed - now);
                if (rest > TimeSpan.Zero) Thread.Sleep(rest);
            }
            UnloadContent();
        }

        public void Exit() { exiting = true; }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { Window.Form.Dispose(); }
    }

    public class GraphicsDeviceManager
    {
        readonly Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphicsDeviceManager = this;
            game.Services.AddService(typeof(GraphicsDeviceManager), this);
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 480;
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public SurfaceFormat PreferredBackBufferFormat { get; set; }
        public bool IsFullScreen { get; set; }
        public bool PreferMultiSampling { get; set; }

        /// <summary>Sizes the back buffer and the window to the preferred size, or the window
        /// borderless over the whole screen when IsFullScreen is set.</summary>
        public void ApplyChanges()
        {
            GraphicsDevice.ResizeBackBuffer(PreferredBackBufferWidth, PreferredBackBufferHeight);
            Form form = game.Window.Form;
            if (IsFullScreen)
            {
                form.Bounds = Screen.PrimaryScreen.Bounds;
                form.TopMost = true;
            }
            else
                form.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys { None = 0 }

    public struct KeyboardState
    {
        readonly Keys[] pressed;

        internal KeyboardState(Keys[] pressed) { this.pressed = pressed; }

        public Keys[] GetPressedKeys() { return pressed ?? new Keys[0]; }
    }

    /// <summary>The keys held down in the game window.</summary>
    public static class Keyboard
    {
        internal static readonly HashSet<Keys> Pressed = new HashSet<Keys>();

        public static KeyboardState GetState() { return new KeyboardState(new List<Keys>(Pressed).ToArray()); }
    }
}

// Named in `using` by the saver's files and never used.
namespace Microsoft.Xna.Framework.Audio { }
namespace Microsoft.Xna.Framework.Media { }
