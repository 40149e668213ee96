/*
 * Popup pause menu over a running level, offering resume, restart and quit. Restart and quit find
 * the first GameplayScreen among the manager's screens to learn which level is playing. They then
 * reload that level or return to the matching menus through LoadingScreen.Load. Quit asks for
 * confirmation first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CatapultAttack_Win
{
    class PauseMenuScreen : MenuScreen
    {
        public PauseMenuScreen()
            : base("Paused")
        {
            // As a popup, the screens beneath stay drawn, and Draw darkens them.
            IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Level");
            MenuEntry restartGameMenuEntry = new MenuEntry("Restart Level");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Level");

            // Resume just closes this screen through the cancel handling.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            restartGameMenuEntry.Selected += RestartGameMenuEntrySelected;

            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to quit this level?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        void RestartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // A value of 0 means the default level, and it stays 0 when no GameplayScreen is
            // found. Any index above 0 is passed on as a custom level.
            int customLevelIndex = 0;

            foreach (GameScreen l_screen in ScreenManager.GetScreens())
            {
                if (l_screen is GameplayScreen)
                {
                    customLevelIndex = (l_screen as GameplayScreen).GetCustomLevelIndex();
                    break;
                }
            }

            if (customLevelIndex > 0)
            {
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                   new BackgroundScreen(),
                   new GameplayScreen(customLevelIndex));
            }
            else
            {
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                    new BackgroundScreen(),                    
                    new GameplayScreen());
            }
            
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            int customLevelIndex = 0;

            foreach (GameScreen l_screen in ScreenManager.GetScreens())
            {
                if (l_screen is GameplayScreen)
                {
                    customLevelIndex = (l_screen as GameplayScreen).GetCustomLevelIndex();
                    break;
                }
            }

            if (customLevelIndex > 0)
            {
                // A custom level returns to the level list above the main menu, while the default
                // level returns to the main menu alone.
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new BackgroundScreen(), new MainMenuScreen(), new LevelsMenuScreen());
            }
            else
            {
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new BackgroundScreen(), new MainMenuScreen());
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Draw the menu.
            base.Draw(gameTime);
        }
    }
}
