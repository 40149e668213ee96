// Stand-in for the XNA Framework 3.1: the game host, its components and services.
// Run reads commands from standard input instead of running in real time: each line holds key
// names joined by '+' and an optional frame count ("Down 120", "Up+Space 2"), or a bare frame
// count to wait with no key down. After each frame the texts drawn that frame are printed
// whenever they differ from the ones printed last.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// XNA 3.1's GameTime also carries real time and IsRunningSlowly; this one has only game time.
    /// </summary>
    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public class GameComponent : IGameComponent, IDisposable
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }
        public bool Enabled { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public bool Visible { get; set; }
        public int DrawOrder { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)Game.Services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Components added once the game is initialized are initialized at once.</summary>
    public class GameComponentCollection : Collection<IGameComponent>
    {
        private readonly Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (game.IsInitialized)
            {
                item.Initialize();
            }
        }
    }

    public class Game : IDisposable
    {
        private bool exitRequested;
        private int frameNumber;
        private List<DrawnText> lastPrinted = new List<DrawnText>();

        internal GraphicsDeviceManager graphicsDeviceManager;
        internal bool IsInitialized { get; private set; }

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection(this);
            Content = new ContentManager(Services);
            TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            IsFixedTimeStep = true;
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; set; }
        public TimeSpan TargetElapsedTime { get; set; }
        public bool IsFixedTimeStep { get; set; }
        public bool IsMouseVisible { get; set; }

        public bool IsActive
        {
            // Always true, where XNA gives false while the game window is not the active window.
            get { return true; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>
        /// Creates the device, initializes the game, then runs one frame per command read from
        /// standard input until the input ends or Exit is called.
        /// </summary>
        public void Run()
        {
            if (graphicsDeviceManager == null)
            {
                throw new InvalidOperationException("No graphics device service.");
            }
            if (graphicsDeviceManager.GraphicsDevice == null)
            {
                graphicsDeviceManager.CreateDevice();
            }

            Initialize();

            string line;
            while (!exitRequested && (line = Console.In.ReadLine()) != null)
            {
                Keys[] keys;
                int count;
                if (!ParseCommand(line, out keys, out count))
                {
                    continue;
                }
                for (int i = 0; i < count && !exitRequested; i++)
                {
                    Keyboard.SetHeldKeys(keys);
                    RunFrame();
                }
            }

            Keyboard.SetHeldKeys();
            UnloadContent();
        }

        /// <summary>
        /// "Enter", "Down 120", "Up+Space 2" or a bare "30". An unknown key name or a bad count
        /// prints one line and the command is skipped. Blank lines are skipped.
        /// </summary>
        private static bool ParseCommand(string line, out Keys[] keys, out int count)
        {
            keys = new Keys[0];
            count = 1;

            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return false;
            }

            bool bareCount = parts.Length == 1 && parts[0].Length > 0 && (char.IsDigit(parts[0][0]) || parts[0][0] == '-');
            string countText = bareCount ? parts[0] : (parts.Length == 2 ? parts[1] : "1");
            if (parts.Length > 2 || !int.TryParse(countText, out count) || count < 0)
            {
                Console.WriteLine("Bad command: " + line.Trim());
                return false;
            }
            if (bareCount)
            {
                return true;
            }

            List<Keys> held = new List<Keys>();
            foreach (string name in parts[0].Split('+'))
            {
                string keyName = Array.Find(Enum.GetNames(typeof(Keys)), n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (keyName == null)
                {
                    Console.WriteLine("Unknown key: " + name);
                    return false;
                }
                held.Add((Keys)Enum.Parse(typeof(Keys), keyName));
            }
            keys = held.ToArray();
            return true;
        }

        private void RunFrame()
        {
            frameNumber++;
            // Game time advances by exactly TargetElapsedTime each frame, whatever IsFixedTimeStep
            // says; XNA measures wall-clock time when IsFixedTimeStep is false.
            TimeSpan total = TimeSpan.FromTicks(TargetElapsedTime.Ticks * frameNumber);
            GameTime gameTime = new GameTime(total, TargetElapsedTime);

            GraphicsDevice.DrawnTexts.Clear();

            Update(gameTime);
            if (exitRequested)
            {
                return;
            }
            Draw(gameTime);

            PrintFrame();
        }

        private void PrintFrame()
        {
            List<DrawnText> texts = GraphicsDevice.DrawnTexts;
            if (texts.SequenceEqual(lastPrinted))
            {
                return;
            }

            Console.WriteLine("-- frame " + frameNumber + " --");
            foreach (DrawnText text in texts)
            {
                Console.WriteLine(text);
            }
            lastPrinted = new List<DrawnText>(texts);
        }

        public void Exit()
        {
            exitRequested = true;
        }

        /// <summary>
        /// Does nothing, where XNA resets its measured elapsed time so that the next update does
        /// not try to catch up.
        /// </summary>
        public void ResetElapsedTime()
        {
        }

        protected virtual void Initialize()
        {
            for (int i = 0; i < Components.Count; i++)
            {
                Components[i].Initialize();
            }
            IsInitialized = true;

            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>Updates the enabled components in their order in Components.</summary>
        protected virtual void Update(GameTime gameTime)
        {
            // XNA orders updates by UpdateOrder, which this GameComponent lacks.
            List<GameComponent> updateable = Components.OfType<GameComponent>().Where(c => c.Enabled).ToList();
            foreach (GameComponent component in updateable)
            {
                component.Update(gameTime);
            }
        }

        /// <summary>Draws the visible components in DrawOrder, keeping their order in Components for ties.</summary>
        protected virtual void Draw(GameTime gameTime)
        {
            List<DrawableGameComponent> drawable = Components.OfType<DrawableGameComponent>().Where(c => c.Visible).OrderBy(c => c.DrawOrder).ToList();
            foreach (DrawableGameComponent component in drawable)
            {
                component.Draw(gameTime);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IDisposable component in Components.OfType<IDisposable>().ToList())
                {
                    component.Dispose();
                }
            }
        }
    }

    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            GraphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
    }

    /// <summary>Registers itself as the game's IGraphicsDeviceService when created.</summary>
    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            SynchronizeWithVerticalRetrace = true;
            game.graphicsDeviceManager = this;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool PreferMultiSampling { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }
        public bool IsFullScreen { get; set; }

        /// <summary>Creates the device, or resets it to the preferred settings if it exists.</summary>
        public void ApplyChanges()
        {
            CreateDevice();
        }

        internal void CreateDevice()
        {
            PresentationParameters parameters = new PresentationParameters();
            parameters.BackBufferWidth = PreferredBackBufferWidth;
            parameters.BackBufferHeight = PreferredBackBufferHeight;
            parameters.IsFullScreen = IsFullScreen;

            GraphicsDeviceInformation information = new GraphicsDeviceInformation();
            information.PresentationParameters = parameters;
            if (PreparingDeviceSettings != null)
            {
                PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(information));
            }

            if (GraphicsDevice == null)
            {
                GraphicsDevice = new GraphicsDevice(information.PresentationParameters);
            }
            else
            {
                GraphicsDevice.Reset(information.PresentationParameters);
            }
        }
    }
}
