/*
 * Runs one level of play: it picks a level file, loads the level, passes input and time to it each
 * frame, and decides what follows a win or a loss. A positive custom index plays that single level
 * and returns to the levels menu afterwards. Otherwise the level number comes from the saved
 * completed-level counter, and each win raises that counter and loads a fresh GameplayScreen for
 * the next level. Scores, the counter and the passed flag live in the shared GameData instance and
 * are saved for the controlling player. A loss shows a restart prompt, and winning the last level
 * shows a victory box whose handler resets the counter to zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace CatapultAttack_Win
{
    class GameplayScreen : GameScreen
    {
        private ContentManager m_contentManager;
        Level m_currentLevel;

        //holds custom level index based
        private int m_customLevelIndex = 0;

        /// <summary>
        /// One-based: 0 means campaign play, and any positive value is the level number itself.
        /// </summary>
        public int GetCustomLevelIndex()
        {
            return m_customLevelIndex;
        }

        /// <summary>
        /// Grows only while the level reports completion; passing 2.5 s starts the move to the next
        /// screen.
        /// </summary>
        private TimeSpan m_elapsedTimeAfterLevelEnd = TimeSpan.Zero;

        /// <summary>
        /// Shared by both constructors so custom and campaign screens fade in and out at the same
        /// speed.
        /// </summary>
        private void Init()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public GameplayScreen()
        {
            Init();
        }

        // consractor for custom level
        public GameplayScreen(int i_custom_level)
        {
            Init();
            m_customLevelIndex = i_custom_level;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void LoadContent()
        {
            // Created only once, so a second LoadContent reuses the same manager.
            if (m_contentManager == null)
            {
                m_contentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // Loading has to follow the manager's creation because the level's items are loaded
            // through it.
            LoadNextLevel();

            // Keeps the time spent loading the level from reaching the next Update as one very
            // long frame.
            ScreenManager.Game.ResetElapsedTime();
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Runs before the level's own unload, while the level object is still held.
            m_contentManager.Unload();
            m_currentLevel.Unload();
        }

        public void LoadNextLevel()
        {
            int levelNumber = 0;
            // A custom index wins over the campaign counter; with 2 levels completed and no custom
            // index, level 3 is loaded.
            if (m_customLevelIndex > 0)
            {
                levelNumber = m_customLevelIndex;
            }
            else
            {
                levelNumber = GameData.Instance.GetLevelsCompleted() + 1;
            }

            // The file name is built from the number, so with levelNumber 3 the path ends in
            // Content\Levels\level3.xml under the title location.
            string filename = StorageContainer.TitleLocation + "\\" + "Content" + "\\" + "Levels" + "\\" + "level" + levelNumber.ToString() + ".xml";

            m_currentLevel = Level.Load(filename);

            // Items get the screen manager's shared device and sprite batch, so the level draws
            // with the same batch as the other screens.
            m_currentLevel.LoadItems(m_contentManager, ScreenManager.GraphicsDevice, ScreenManager.SpriteBatch);
        }

        /// <summary>
        /// Takes a zero-based slot: custom level 3 writes to slot 2, and in the campaign the
        /// completed count before it is raised is the slot of the level just won.
        /// </summary>
        private void UpdateLevelScore(int i_level)
        {
            // The latest score is always stored, and the high score is raised only when it is
            // beaten; an equal score leaves it unchanged.
            GameData.Instance.SetLevelScore(i_level, m_currentLevel.GetScore());
            if (GameData.Instance.GetLevelScore(i_level) > GameData.Instance.GetLevelHighScore(i_level))
            {
                GameData.Instance.SetLevelHighScore(i_level, GameData.Instance.GetLevelScore(i_level));
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                               bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                // The level only advances while this screen is active, so play stops while the
                // pause menu or a message box is open.
                m_currentLevel.Update(gameTime);

                if (m_currentLevel.IsLoss())
                {
                    // Accepting restarts the same level and cancelling returns to the main menu;
                    // the box gets the usual A/B usage text.
                    MessageBoxScreen confirmEndroundMessageBox = new MessageBoxScreen("You're out of ammo, restart?");

                    confirmEndroundMessageBox.Accepted += OutOfAmmoMessageBoxAccepted;
                    confirmEndroundMessageBox.Cancelled += OutOfAmmoMessageBoxCancelled;

                    ScreenManager.AddScreen(confirmEndroundMessageBox, ControllingPlayer);
                }

                if (m_currentLevel.IsCompleted())
                {
                    // Game time is used, so the delay is the same at any frame rate.
                    m_elapsedTimeAfterLevelEnd += gameTime.ElapsedGameTime;
                }

                // we add a small dalay after level end to show up level feedback
                if (m_elapsedTimeAfterLevelEnd > TimeSpan.FromSeconds(2.5))
                {
                    if (m_customLevelIndex > 0)
                    {
                        // Custom indices are one-based and score slots zero-based, hence the minus
                        // one.
                        UpdateLevelScore(m_customLevelIndex - 1);
                        GameData.Instance.RequestSave(ControllingPlayer.Value);

                        // Replaces the current screens with the background, main menu and levels
                        // menu, so the player lands back in level selection.
                        LoadingScreen.Load(ScreenManager, false, ControllingPlayer,
                            new BackgroundScreen(),
                            new MainMenuScreen(),
                            new LevelsMenuScreen());
                    }
                    else
                    {
                        // The guard keeps the completed counter from going past the level count.
                        if (GameData.Instance.GetLevelsCompleted() < GameData.MAX_LEVELS)
                        {
                            // Must run before the counter is raised, since the counter is both the
                            // slot of the level just won and the source of the next level number.
                            UpdateLevelScore(GameData.Instance.GetLevelsCompleted());
                            // The counter is what LoadNextLevel reads, so raising it here makes
                            // the next GameplayScreen load the following level.
                            GameData.Instance.SetLevelsCompleted(GameData.Instance.GetLevelsCompleted() + 1);
                        }

                        // Reached right after the final level is won, and also whenever the
                        // counter is already at the level count.
                        if (GameData.Instance.GetLevelsCompleted() == GameData.MAX_LEVELS)
                        {
                            // The fanfare plays alongside the victory box.
                            Cue cue = AudioData.Instance.GetCue("fanfare");
                            cue.Play();

                            // Passing false leaves out the A/B usage text, since either button
                            // leads to the same handler.
                            MessageBoxScreen confirmEndroundMessageBox = new MessageBoxScreen("Victory! You've made it!\nThis game was created in 8 months (XNA, Farseer)\nPls mail your comments to feedback@catapult-studio.example\nPress A or B to continue.", false);

                            // Both events go to one handler, so A and B do the same thing.
                            confirmEndroundMessageBox.Accepted += victoryMessageBoxAccepted;
                            confirmEndroundMessageBox.Cancelled += victoryMessageBoxAccepted;

                            ScreenManager.AddScreen(confirmEndroundMessageBox, ControllingPlayer);
                        }
                        else
                        {
                            // Saves the raised counter before the next level loads, so quitting
                            // midway resumes at the right level.
                            GameData.Instance.RequestSave(ControllingPlayer.Value);

                            // A plain GameplayScreen has no custom index, so it reads the counter
                            // just raised and loads the next campaign level.
                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                                new BackgroundScreen(),
                                new GameplayScreen());
                        }
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        // Input calls
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // ControllingPlayer must be set here; the Value access throws when it is null.
            int playerIndex = (int)ControllingPlayer.Value;
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            PlayerIndex player;
            // Start, Back and Escape all open the pause menu, and on that frame the level gets no
            // input.
            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out player) ||
                input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out player) ||
                input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out player))
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
            else
            {
                // Input reaches the level only on frames when no pause key was pressed.
                m_currentLevel.HandleInput(input, (PlayerIndex)ControllingPlayer);
            }

            base.HandleInput(input);
        }

        private void OutOfAmmoMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {

            // A custom level restarts itself; in the campaign the counter was not raised by the
            // loss, so a plain screen reloads the same level.
            if (m_customLevelIndex > 0)
            {
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                       new BackgroundScreen(),
                                       new GameplayScreen(m_customLevelIndex));
            }
            else
            {
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                       new BackgroundScreen(),
                                       new GameplayScreen());
            }
        }

        void OutOfAmmoMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            // Leaving after a loss goes to the main menu without saving.
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex,
                                       new BackgroundScreen(),
                                       new MainMenuScreen());
        }

        void victoryMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Resetting to zero sets the campaign to begin again at level 1, while the passed flag
            // records that the game was beaten once.
            GameData.Instance.SetLevelsCompleted(0);
            GameData.Instance.SetGamePassed(true);
            GameData.Instance.RequestSave(e.PlayerIndex);

            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex,
                                       new BackgroundScreen(),
                                       new MainMenuScreen());
        }

        public override void Draw(GameTime gameTime)
        {
            // Clearing to aqua every frame gives the backdrop behind the level.
            ScreenManager.GraphicsDevice.Clear(Color.Aqua);

            m_currentLevel.draw();

            // During a transition the fade darkens the level, fully black at the start of fade-in
            // and clear once active.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(1f - TransitionAlpha);
        }
    }
}
