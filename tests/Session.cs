/*
 * Runs the real game for the tests in a fresh temp folder used as HOME, so saves stay inside that
 * folder. A save can be written there up front, and Run feeds commands through standard input
 * while capturing everything printed. After a run, the accessors reach the screen manager's
 * screens, the gameplay level and the saved data. Field reads private instance fields by
 * reflection. Tests run one at a time because they share HOME, the console, the thread culture and
 * the game's singletons.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using CatapultAttack_Win;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CatapultAttack_Win.Tests
{
    /// <summary>
    /// Starts the real game on typed commands, as a user does, with HOME in a fresh folder so that
    /// saves never touch the real one; keeps what it printed and the screens it ended on.
    /// </summary>
    sealed class Session
    {
        /// <summary>
        /// The Guid in "N" format, 32 hex digits, gives each Session its own folder.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "catapult-test-" + Guid.NewGuid().ToString("N"));
        public string Output;
        public Game Game;

        public Session(GameData.SaveGameData save = null)
        {
            Directory.CreateDirectory(Home);
            if (save != null)
            {
                // File.Create does not create missing folders, so the save's folder is created
                // first.
                Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
                using (FileStream f = File.Create(SaveFile))
                    new XmlSerializer(typeof(GameData.SaveGameData)).Serialize(f, save);
            }
        }

        string SaveFile
        {
            get { return Path.Combine(Home, "SavedGames", "StorageOnager", "savegame.dat"); }
        }

        public Session Run(params string[] commands)
        {
            // HOME is set again on each run, because another Session may have changed it since
            // this one was built.
            Environment.SetEnvironmentVariable("HOME", Home);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // Each command becomes one input line, and the trailing newline ends the last one.
            Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
            try
            {
                // The game is disposed when Run returns, but the Game field keeps the object for
                // Screens and Level.
                using (Game = new Game())
                    Game.Run();
            }
            finally
            {
                Console.SetOut(console);
            }
            Output = output.ToString();
            return this;
        }

        /// <summary>The texts of the last frame printed.</summary>
        public string LastFrame
        {
            // This needs at least one "-- frame" marker in the output; without one, LastIndexOf
            // returns -1 and Substring throws.
            get { return Output.Substring(Output.LastIndexOf("-- frame")); }
        }

        public GameScreen[] Screens
        {
            // Single throws unless the game holds exactly one ScreenManager.
            get { return Game.Components.OfType<ScreenManager>().Single().GetScreens(); }
        }

        public GameScreen Top
        {
            get { return Screens.Last(); }
        }

        public Level Level
        {
            get { return Field<Level>(Screens.OfType<GameplayScreen>().Single(), "m_currentLevel"); }
        }

        public GameData.SaveGameData Saved()
        {
            using (FileStream f = File.OpenRead(SaveFile))
                return (GameData.SaveGameData)new XmlSerializer(typeof(GameData.SaveGameData)).Deserialize(f);
        }

        public static T Field<T>(object owner, string name)
        {
            // Only non-public instance fields declared on the owner's runtime type are found. Any
            // other name makes GetField return null, and GetValue then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
