/*
 * First menu in the game: a single "Press Start" entry opens the main menu for whichever player
 * picked it and asks GameData to load that player's saved data. Cancelling asks whether to quit,
 * and only an accept ends the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace CatapultAttack_Win
{
    class StartMenuScreen : MenuScreen
    {
        public StartMenuScreen()
            : base("Start Menu")
        {
            // The only entry; selecting it tells the game which player is controlling.
            MenuEntry startGameMenuEntry = new MenuEntry("Press Start button");

            startGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(StartGameMenuEntrySelected);
            
            MenuEntries.Add(startGameMenuEntry);
        }


        void StartGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The main menu is pushed on top of this screen rather than replacing it, so this
            // screen stays underneath.
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
            // Saved progress is requested for the same player who pressed Start.
            GameData.Instance.RequestLoad(e.PlayerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            const string message = "Do you want to quit the game?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            // Only Accepted is wired, so choosing no just closes the box and leaves this menu in
            // place.
            confirmQuitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Ends the whole game, not just this screen.
            ScreenManager.Game.Exit();
        }
    }
}
