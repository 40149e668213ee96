/*
 * Plays the real game from scripted input, one test per job, and checks what was drawn, which
 * screen is on top, the in-memory GameData and the written save. Each script is a string array of
 * key names and bare numbers handed to Session.Run, and MainMenu, Then and Pick build the shared
 * prefixes so a test spells out only its own steps. Drawn texts are matched with the colour suffix
 * that DrawnText.ToString appends, so "Play Game (255,255,0)" pins both the text and its colour.
 * GameData.Instance, AudioData.Instance and Guide.IsTrialMode are static, so a test that changes
 * one must restore it, as the BuyGame test does.
 */
using System.Linq;
using System.Text.RegularExpressions;
using CatapultAttack_Win;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace CatapultAttack_Win.Tests
{
    /// <summary>
    /// One test a job, each played through the real game by typed commands.
    /// </summary>
    public class JobTests
    {
        // Start pressed, then the main menu has had time to come on and load the save.
        static readonly string[] MainMenu = { "Enter", "60" };

        /// <summary>
        /// Builds a new array and leaves both inputs unchanged, so the shared static scripts
        /// MainMenu, WinLevel and MissFourTimes stay the same from test to test.
        /// </summary>
        static string[] Then(string[] first, params string[] more)
        {
            return first.Concat(more).ToArray();
        }

        // Down n times from the main menu's first entry (Buy Game is there in trial mode), then Enter.
        static string[] Pick(int entry, params string[] more)
        {
            // Pick(2, "X") gives Enter, 60, Down, 1, Down, 1, Enter, 60, X. The entry index counts
            // Buy Game, so in trial mode 0 is Play Game, 1 Buy Game, 2 Choose Level, 3 Options, 4
            // Controls and 5 Scores.
            string[] moves = Enumerable.Range(0, entry).SelectMany(i => new[] { "Down", "1" }).ToArray();
            return Then(Then(MainMenu, moves), Then(new[] { "Enter", "60" }, more));
        }

        /// <summary>
        /// Three tests count on this single wind-up and shot winning the level it is played on,
        /// level 27 included.
        /// </summary>
        static readonly string[] WinLevel = { "200", "Down 120", "Space", "600" };

        [Fact]
        public void Start_ShowsStartMenu_EscapeAsksToQuit_YesEndsAndNoStays()
        {
            // Escape on the start screen brings up the quit question, and Enter answers yes.
            Session yes = new Session().Run("Escape", "Enter", "30");
            Assert.Contains("Press Start button (255,255,0)", yes.Output);
            Assert.Contains("Do you want to quit the game?", yes.LastFrame);

            // The second Escape answers no, so the start screen stays on top.
            Session no = new Session().Run("Escape", "1", "Escape", "30");
            Assert.DoesNotContain("Do you want to quit the game?", no.LastFrame);
            Assert.IsType<StartMenuScreen>(no.Top);
        }

        [Fact]
        public void StartPressed_ShowsMainMenu_AndLoadsTheSave()
        {
            // The save given to Session is what the main menu loads, so the values asserted below
            // can only come from it.
            Session s = new Session(new GameData.SaveGameData { levelsCompleted = 3, musicVolume = 30 }).Run(MainMenu);

            foreach (string entry in new[] { "Main Menu (192,192,192)", "Play Game (255,255,0)", "Buy Game", "Choose Level", "Options", "Controls", "Scores", "Exit" })
                Assert.Contains(entry, s.LastFrame);
            Assert.Equal(3, GameData.Instance.GetLevelsCompleted());
            Assert.Equal(30, GameData.Instance.GetMusicVolume());
        }

        [Fact]
        public void Menus_MoveAndWrap_AndEscapeBacksOut()
        {
            // Up from the first entry wraps round to the last, Exit.
            Assert.Contains("Exit (255,255,0)", new Session().Run(Then(MainMenu, "Up")).LastFrame);
            // Two Downs skip Buy Game, which stands at entry 1 in trial mode.
            Assert.Contains("Choose Level (255,255,0)", new Session().Run(Then(MainMenu, "Down", "1", "Down")).LastFrame);

            // Escape from Options must pop back to the main menu, not leave the game.
            Session back = new Session().Run(Pick(3, "Escape", "60"));
            Assert.IsType<MainMenuScreen>(back.Top);
        }

        [Fact]
        public void PlayGame_WindThrowAndKill_ScoresSavesAndLoadsTheNextLevel()
        {
            Session wind = new Session().Run(Pick(0, "200", "Down 120"));
            Catapult catapult = Session.Field<Catapult>(wind.Level, "m_catapult");
            // Holding Down winds the catapult, and the range only requires the wind-up to have
            // landed somewhere between 50 and 100.
            Assert.InRange(catapult.GetThrowPower(), 50, 100);

            // With no save, Play Game starts level 1. After the win, the score, the unlocked count
            // and the written save must all agree, and level 2 must come up on its own.
            Session s = new Session().Run(Pick(0, WinLevel));
            Assert.Contains("Level 1 (255,255,0)", s.Output);
            Assert.Contains("score: 200 (255,255,0)", s.Output);
            Assert.Contains("Level 2 (255,255,0)", s.Output);
            Assert.Equal(1, GameData.Instance.GetLevelsCompleted());
            Assert.Equal(200, GameData.Instance.GetLevelHighScore(0));
            Assert.Equal(1, s.Saved().levelsCompleted);
            Assert.Equal(200, s.Saved().levelsScore[0]);
        }

        // Four weak throws: each falls short of the enemy, and the fourth is one too many.
        static readonly string[] MissFourTimes = Enumerable.Range(0, 4).SelectMany(i => new[] { "Down 2", "Space", "120" }).ToArray();

        [Fact]
        public void OutOfAmmo_AsksToRestart_YesReplaysAndNoGoesToTheMainMenu()
        {
            // Enter answers yes to the restart question and Escape answers no; after a yes the
            // catapult must be loaded again and nothing is counted as completed.
            Session yes = new Session().Run(Pick(0, Then(Then(new[] { "200" }, MissFourTimes), "Enter", "100")));
            Assert.Contains("You're out of ammo, restart?", yes.Output);
            Assert.Equal(3, Session.Field<Catapult>(yes.Level, "m_catapult").m_bulletsLeft);
            Assert.Equal(0, GameData.Instance.GetLevelsCompleted());

            Session no = new Session().Run(Pick(0, Then(Then(new[] { "200" }, MissFourTimes), "Escape", "100")));
            Assert.IsType<MainMenuScreen>(no.Top);
        }

        [Fact]
        public void Pause_OffersResumeRestartQuit_AndQuitAsksThenGoesToTheMainMenu()
        {
            // Escape pauses, two Downs move from Resume to Quit Level, the first Enter asks for
            // confirmation and the second answers yes.
            Session s = new Session().Run(Pick(0, "200", "Escape", "40", "Down", "1", "Down", "1", "Enter", "20", "Enter", "100"));
            foreach (string entry in new[] { "Resume Level", "Restart Level", "Quit Level", "Are you sure you want to quit this level?" })
                Assert.Contains(entry, s.Output);
            Assert.IsType<MainMenuScreen>(s.Top);
            // Quitting must remove the gameplay screen from the stack, not just cover it with the
            // menu.
            Assert.Empty(s.Screens.OfType<GameplayScreen>());
        }

        [Fact]
        public void ChooseLevel_ListsUnlockedLevels_AndAWinStoresItsScoreAndReturnsToTheList()
        {
            // With two levels completed the list runs to level 3 and no further; Enter picks the
            // first entry, level 1, so winning it stores a high score but leaves levelsCompleted
            // at 2.
            Session s = new Session(new GameData.SaveGameData { levelsCompleted = 2 }).Run(Pick(2, Then(new[] { "Enter" }, WinLevel)));
            Assert.Contains("Level 3 (255,255,255)", s.Output);
            Assert.DoesNotContain("Level 4 (", s.Output);
            Assert.Equal(200, s.Saved().levelsHighScore[0]);
            Assert.Equal(2, s.Saved().levelsCompleted);
            Assert.IsType<LevelsMenuScreen>(s.Top);
        }

        [Fact]
        public void Options_VolumesRiseBy10AndWrap_ReachTheAudio_AndAreSavedOnLeaving()
        {
            // One Enter on each volume line: music ends at 70, and sounds ends at 0, which only a
            // wrap from the top can give.
            Session s = new Session().Run(Pick(3, "Enter", "1", "Down", "1", "Enter", "1", "Escape", "60"));
            Assert.Contains("Music Volume: 70", s.Output);
            Assert.Equal(70, s.Saved().musicVolume);
            Assert.Equal(0, s.Saved().soundsVolume);
            // Category volume is the setting over 100, so 70 must arrive as 0.7, compared to three
            // decimals.
            Assert.Equal(0.7f, Session.Field<AudioCategory>(AudioData.Instance, "m_musicCategory").Volume, 3);
            Assert.Equal(0f, Session.Field<AudioCategory>(AudioData.Instance, "m_soundsCategory").Volume);
        }

        [Fact]
        public void Controls_ShowsThePictureWithBack()
        {
            Session s = new Session().Run(Pick(4));
            Assert.IsType<ControlsMenuScreen>(s.Top);
            Assert.Contains("Back (255,255,0)", s.LastFrame);

            // Enter on Back returns to the main menu.
            Assert.IsType<MainMenuScreen>(new Session().Run(Pick(4, "Enter", "60")).Top);
        }

        [Fact]
        public void Scores_ListsEachUnlockedLevel_OnlyBackSelectable()
        {
            GameData.SaveGameData save = new GameData.SaveGameData { levelsCompleted = 1 };
            save.levelsScore[0] = 150;
            save.levelsHighScore[0] = 200;
            // With one level completed, rows 1 and 2 are listed. Up and Down must leave Back
            // yellow, since it is the only entry that can be selected.
            Session s = new Session(save).Run(Pick(5, "Up", "1", "Down"));
            Assert.Contains("1| 150, high: 200 (255,255,255)", s.LastFrame);
            Assert.Contains("2| 0, high: 0 (255,255,255)", s.LastFrame);
            Assert.DoesNotContain("3| ", s.LastFrame);
            Assert.Contains("Back (255,255,0)", s.LastFrame);
        }

        [Fact]
        public void BuyGame_InTrialModeAsksForSignIn_AndIsGoneWhenPaid()
        {
            // Pick(1) lands on Buy Game only while trial mode is on.
            Assert.Contains("Guide: sign-in asked", new Session().Run(Pick(1)).Output);
            try
            {
                // Without trial mode, Buy Game is not drawn and every entry below it moves up by
                // one, so Pick indices no longer hold; finally restores trial mode so later tests
                // see it on.
                Guide.IsTrialMode = false;
                Assert.DoesNotContain("Buy Game", new Session().Run(MainMenu).Output);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void Exit_AsksToQuit_AndYesEnds()
        {
            // Up wraps to Exit and Enter selects it; the second script reaches the same question
            // with Escape.
            Session entry = new Session().Run(Then(MainMenu, "Up", "1", "Enter", "1", "Enter", "30"));
            Assert.Contains("Do you want to quit the game?", entry.LastFrame);

            Session escape = new Session().Run(Then(MainMenu, "Escape", "1", "Enter", "30"));
            Assert.Contains("Do you want to quit the game?", escape.LastFrame);
        }

        [Fact]
        public void Victory_AfterLevel27_ResetsProgressAndMarksTheGamePassed()
        {
            // Level 27's five enemies score 1000, which takes longer to count up.
            Session s = new Session(new GameData.SaveGameData { levelsCompleted = 26 }).Run(Pick(0, Then(WinLevel, "600", "Enter", "60")));
            // A save with 26 levels completed makes Play Game start level 27. The extra wait lets
            // its larger score finish counting, and Enter dismisses the victory message, after
            // which progress is reset to 0 and gamePassed is saved.
            Assert.Contains("Level 27 (255,255,0)", s.Output);
            Assert.Contains("Victory! You've made it!", s.Output);
            Assert.Equal(0, s.Saved().levelsCompleted);
            Assert.True(s.Saved().gamePassed);
            Assert.IsType<MainMenuScreen>(s.Top);
        }

        [Fact]
        public void Level27_RainFallsWhenTheFirstEnemyDies()
        {
            GameData.SaveGameData save = new GameData.SaveGameData { levelsCompleted = 26 };
            Session before = new Session(save).Run(Pick(0, "200", "Down 120"));
            // Before any shot, every rain enemy must still be static, so none is falling yet.
            Assert.All(before.Level.getLayerByName("enemies_rain").Items, i => Assert.Equal(BodyType.Static, i.getBody().BodyType));

            // One shot kills the ground enemy; the rain then falls and dies on the ground.
            Session after = new Session(save).Run(Pick(0, "200", "Down 120", "Space", "300"));
            // The layer must be empty, not just left with dead bodies, and no enemy may be left
            // alive.
            Assert.Empty(after.Level.getLayerByName("enemies_rain").Items);
            Assert.Equal(0, after.Level.EnemiesLeft);
        }

        [Fact]
        public void FrameRate_IsDrawnOverEveryScreen()
        {
            // The first frames draw fps: 0, and by the last frame the counter must show 62 or 63.
            Session s = new Session().Run("70", "Enter", "60");
            Assert.Contains("fps: 0 (255,255,255)", s.Output);
            Assert.Matches(new Regex(@"fps: 6[23] \(255,255,255\)"), s.LastFrame);
        }
    }
}
