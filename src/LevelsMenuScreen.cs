/*
 * Lists a selectable entry for each unlocked level, followed by Back. Every level is unlocked once
 * the game is passed; otherwise the unlocked levels are the completed ones plus the next. Picking
 * a level opens its gameplay screen through the loading screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CatapultAttack_Win;

class LevelsMenuScreen : MenuScreen
{
    #region Fields

    MenuEntry[] levelsMenuEntry;
    #endregion

    #region Constructor
    public LevelsMenuScreen()
        : base("Levels")
    {
        // load game progress
        if(GameData.Instance.IsGamePassed())
            levelsMenuEntry = new MenuEntry[GameData.MAX_LEVELS];
        else
            levelsMenuEntry = new MenuEntry[GameData.Instance.GetLevelsCompleted() + 1];

        MenuEntry back = new MenuEntry("Back");
        back.Selected += OnCancel;

        for(int i = 0; i < levelsMenuEntry.Length; i++)
        {
            //Increment for every level
            string title = "Level " + (i + 1);
            //create MenuEntries
            levelsMenuEntry[i] = new MenuEntry(title);
            levelsMenuEntry[i].Selected += LevelMenuEntrySelected;
            // One-based level number, read back in LevelMenuEntrySelected and passed to
            // GameplayScreen.
            levelsMenuEntry[i].UserData = i + 1;
            MenuEntries.Add(levelsMenuEntry[i]);
        }
        MenuEntries.Add(back);
    }
    #endregion
    void LevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        MenuEntry entry = sender as MenuEntry;
        // Casting sender back to MenuEntry recovers the level number stored in its UserData.
        LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen((int)entry.UserData));
    }
}
