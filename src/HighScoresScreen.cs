/*
 * Builds a read-only score list: one disabled entry per unlocked level showing its score and high
 * score, then an enabled Back entry that closes the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CatapultAttack_Win;

class HighScoresScreen : MenuScreen
{
    #region Constructor
    public HighScoresScreen()
        : base("Scores")
    {
        MenuEntry back = new MenuEntry("Back");
        back.Selected += OnCancel;
        // All levels once the game is passed; otherwise the completed levels plus the next one.
        int levels;
        // load game progress
        if(GameData.Instance.IsGamePassed())
            levels = GameData.MAX_LEVELS;
        else
            levels = GameData.Instance.GetLevelsCompleted() + 1;
        for(int i = 0; i < levels; i++)
        {
            // Levels are stored from 0 but shown from 1.
            string title = (i + 1) + "| " + GameData.Instance.GetLevelScore(i) + ", high: " + GameData.Instance.GetLevelHighScore(i);
            MenuEntry mLevel = new MenuEntry(title);
            // MenuScreen navigation skips disabled entries, so the selection always lands on Back.
            mLevel.Enabled = false;
            MenuEntries.Add(mLevel);
        }
        MenuEntries.Add(back);
    }
    #endregion

    #region Initialization
    public override void Initialize()
    {
        base.Initialize();
    }
    #endregion
}
