/*
 * Main menu. Each entry is wired to a handler that adds another screen or starts gameplay, and the
 * menu music starts on construction. A Buy Game entry appears only in trial mode and is removed
 * during Update once the game is no longer a trial. Exit and cancel both open a confirmation box,
 * and accepting it quits the game. While active, the screen sets GameData's start flag, which
 * Game.Update checks before updating game data.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Audio;

namespace CatapultAttack_Win
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization
        /// <summary>
        /// Kept as a field so Update can remove it later; the other entries are locals.
        /// </summary>
        private MenuEntry buyGameMenuEntry;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu")
        {
            buyGameMenuEntry = new MenuEntry("Buy Game");

            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
            MenuEntry chooseLevelMenuEntry = new MenuEntry("Choose Level");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry controlsMenuEntry = new MenuEntry("Controls");
            MenuEntry scoresMenuEntry = new MenuEntry("Scores");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            buyGameMenuEntry.Selected += BuyGameMenuEntrySelected;
            chooseLevelMenuEntry.Selected += CustomLevelMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            controlsMenuEntry.Selected += ControlsMenuEntrySelected;
            scoresMenuEntry.Selected += HighScoresMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            // Buy Game goes second, between Play Game and Choose Level, and only for trial copies.
            if (Guide.IsTrialMode)
            {
                MenuEntries.Add(buyGameMenuEntry);
            }

            MenuEntries.Add(chooseLevelMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(scoresMenuEntry);
            MenuEntries.Add(exitMenuEntry);
            // The song starts every time a main menu is constructed, including when quitting a
            // level builds a new one.
            AudioData.Instance.PlaySong("song4");
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Unlike the other entries, which add a screen on top of this menu, Play Game goes
            // through LoadingScreen.Load with a new GameplayScreen.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen());
        }

        void CustomLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new LevelsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Controls menu entry is selected.
        /// </summary>
        void ControlsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ControlsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Scores menu entry is selected.
        /// </summary>
        void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoresScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Opens the marketplace for a signed-in player who may buy content. If that index has no
        /// signed-in gamer or lacks the purchase privilege, it shows the sign-in guide with one
        /// pane for online profiles. Any exception from these guide calls is caught.
        /// </summary>
        void BuyGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                if (Gamer.SignedInGamers[e.PlayerIndex] != null)
                {
                    if (Gamer.SignedInGamers[e.PlayerIndex].Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(e.PlayerIndex);
                    }
                    else
                    {
                        Guide.ShowSignIn(1, true);
                    }
                }
                else
                {
                    Guide.ShowSignIn(1, true);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// handler for when the Exit menu entry is selected.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Runs for both the Exit entry and cancel input; the game quits only if the box is
            // accepted.
            const string message = "Do you want to quit the game?";

            MessageBoxScreen exitGameMessageBox = new MessageBoxScreen(message);

            exitGameMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(exitGameMessageBox, playerIndex);
        }

        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // This is checked every frame, so the entry goes away as soon as the trial ends while
            // the menu is open.
            if (!Guide.IsTrialMode)
            {
                MenuEntries.Remove(buyGameMenuEntry);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Set after base.Update so ScreenState reflects this frame; nothing here sets the flag
            // back to false.
            if (ScreenState == ScreenState.Active)
            {
                GameData.Instance.m_bStartIsPressed = true;
            }
        }


        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
