/*
 * Base for the game's menus: keeps a list of entries and the selected index, moves the selection
 * with input, and lays the entries out before each draw. Navigation wraps around and steps over
 * disabled entries with a click sound; select forwards to the chosen entry and cancel closes the
 * screen, both with a swap sound. Layout puts nine entries per column, spreads more across further
 * columns, centres the last entry as a footer, and sizes a gradient panel behind them. MenuEntries
 * must be filled before LoadContent, which indexes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CatapultAttack_Win;

abstract class MenuScreen : GameScreen
{
    #region Fields

    /// <summary>
    /// Index into menuEntries, kept on an enabled entry by LoadContent and the navigation loops.
    /// </summary>
    protected int selectedEntry = 0;
    protected string menuTitle;
    protected IList<MenuEntry> MenuEntries
    {
        get { return menuEntries; }
    }
    protected List<MenuEntry> menuEntries = new List<MenuEntry>();

    //Gradient in the background
    protected Texture2D m_gradientTexture;
    /// <summary>
    /// Panel drawn behind the entries, recomputed on every Draw.
    /// </summary>
    protected Rectangle m_backgroundRect = new Rectangle();
    #endregion
    /// <summary>
    /// Constructor.
    /// </summary>
    public MenuScreen(string menuTitle)
    {
        this.menuTitle = menuTitle;

        TransitionOnTime = TimeSpan.FromSeconds(0.5);
        TransitionOffTime = TimeSpan.FromSeconds(0.5);
    }
    public override void LoadContent() 
    {
        ContentManager content = ScreenManager.Game.Content;
        m_gradientTexture = content.Load<Texture2D>("Textures\\gradient");

        // Moves from the first entry to the first enabled one, wrapping; at least one entry must
        // be enabled or this loop never ends.
        while(!menuEntries[selectedEntry].Enabled)
        {
            selectedEntry++;
            if(selectedEntry >= menuEntries.Count)
                selectedEntry = 0;
        }
    }

    public override void HandleInput(InputState input)
    {
        // Move to the previous menu entry?
        if(input.IsMenuUp(ControllingPlayer))
        {
            Cue select = AudioData.Instance.GetCue("menu_click");
            select.Play();
            // The do-while moves at least once and then keeps going past disabled entries;
            // stepping back from 0 wraps to the last entry.
            do
            {
                selectedEntry--;
                if(selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }while(!menuEntries[selectedEntry].Enabled);
        }
        // Move to the next menu entry?
        if(input.IsMenuDown(ControllingPlayer))
        {
            Cue select = AudioData.Instance.GetCue("menu_click");
            select.Play();
            do
            {
                selectedEntry++;
                if(selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }while(!menuEntries[selectedEntry].Enabled);
        }
        // Accept or cancel the menu?
        PlayerIndex playerIndex;
        // Select and cancel can't both fire in one call; playerIndex is the player who pressed.
        if(input.IsMenuSelect(ControllingPlayer, out playerIndex))
        {
            // Get the currently selected entry.
            Cue notice = AudioData.Instance.GetCue("menu_swap");
            notice.Play();
            OnSelectEntry(selectedEntry, playerIndex);
        }
        else if(input.IsMenuCancel(ControllingPlayer, out playerIndex))
        {
            Cue notice = AudioData.Instance.GetCue("menu_swap");
            notice.Play();
            OnCancel(playerIndex);
        }
    }
    protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
    {
        menuEntries[entryIndex].OnSelectEntry(playerIndex);
    }

    protected virtual void OnCancel(PlayerIndex playerIndex)
    {
        ExitScreen();
    }
    /// <summary>
    /// Event-handler form, so a MenuEntry's Selected event can close the screen, as the Back
    /// entries do.
    /// </summary>
    protected void OnCancel(object sender, PlayerIndexEventArgs e)
    {
        OnCancel(e.PlayerIndex);
    }

    /// <summary>
    /// Positions every entry and the background panel; Draw calls it first, so changes to the entry
    /// list appear on the next frame.
    /// </summary>
    protected virtual void UpdateMenuEntryLocations()
    {
        // Make the menu slide into place during transitions, using a
        // power curve to make things look more interesting (this makes
        // the movement slow down as it nears the end).
        float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

        // height becomes one column's height: up to nine entries before the last, plus the last;
        // with 13 entries, nine of the first twelve are summed and the footer is added.
        int height = 0;
        int count = 0;
        for(int i = 0; i < menuEntries.Count - 1; i++)
        {
            if(count < 9)
            {
                MenuEntry menuEntry = menuEntries[i];
                height += menuEntry.GetHeight(this);
            }
            count++;
        }
        if(menuEntries.Count == 1)
        {
            height = menuEntries[0].GetHeight(this);
        }
        else
        {
            height += (menuEntries[menuEntries.Count - 1]).GetHeight(this);
        }

        //Set backgorund block location 
        m_backgroundRect.Y = (ScreenManager.GraphicsDevice.Viewport.Height - height) / 2;
        // The panel is raised by half the first entry's height from the centred column.
        if(menuEntries.Count > 0)
            m_backgroundRect.Y -= menuEntries[0].GetHeight(this) / 2;
        m_backgroundRect.Height = height;


        // each X value is generated per entry    
        int maxX = int.MinValue;
        int minX = int.MaxValue;
        int moveMenu = 0;
        int moveSide = 0;
        // Column layout depends on the count before the footer: 9 or fewer gives one column at the
        // centre, 10–18 start at a third of the width and step a third, 19 or more start at a
        // sixth and step a third, so a 1280-wide screen puts columns at 213, 639 and 1065.
        if(menuEntries.Count - 1 > 18)
        {
            moveSide = ScreenManager.GraphicsDevice.Viewport.Width / 6;
            moveMenu = ScreenManager.GraphicsDevice.Viewport.Width / 3;
        }
        else if(menuEntries.Count - 1 > 9)
        {
            moveSide = ScreenManager.GraphicsDevice.Viewport.Width / 3;
            moveMenu = ScreenManager.GraphicsDevice.Viewport.Width / 3;
        }
        else
        {
            moveSide = ScreenManager.GraphicsDevice.Viewport.Width / 2;
            moveMenu = 0;
        }

        int yPos = (ScreenManager.GraphicsDevice.Viewport.Height - height) / 2;
        Vector2 position = new Vector2(moveSide, yPos);
        count = 0;
        for(int i = 0; i < menuEntries.Count; i++)
        {
            // update each menu entry's location in turn
            MenuEntry menuEntry = menuEntries[i];
            // After nine entries the next one starts a new column at the top, moveMenu to the
            // right.
            if(count >= 9)
            {
                position.Y = yPos; // set for new column
                position.X = position.X + moveMenu; 
                count = 0;
            }
            // each entry is to be centered horizontally
            Vector2 temp = position;
            // The footer leaves the column flow and sits at the bottom of the column height,
            // centred on the screen.
            if(i == menuEntries.Count - 1) 
            {
                temp.Y = yPos + height - menuEntry.GetHeight(this);
                temp.X = ScreenManager.GraphicsDevice.Viewport.Width / 2;
            }
            // X is a centre until here; subtracting half the width makes it the left edge.
            temp.X -= menuEntry.GetWidth(this) / 2;
            if(temp.X + menuEntry.GetWidth(this) > maxX)
                maxX = (int)temp.X + menuEntry.GetWidth(this);
            if(temp.X < minX)
                minX = (int)temp.X;

            // Panel bounds are taken before this shift, so the panel stays still while entries
            // slide; the slide scales with the square of TransitionPosition, times 256 px when
            // arriving and 512 otherwise.
            if(ScreenState == ScreenState.TransitionOn)
                temp.X -= transitionOffset * 256;
            else    
                temp.X += transitionOffset * 512;
            // set entry's position
            menuEntry.Position = temp;
            // move down for next entry the size of this entry
            position.Y += menuEntry.GetHeight(this);
            count++;
        }
        //Final Corrections for background rect
        m_backgroundRect.X = minX;
        // Inflate widens each side by a twentieth of the viewport, so a 1280x720 screen adds 64 px
        // left and right and 36 px top and bottom.
        m_backgroundRect.Width = maxX - m_backgroundRect.X;
        m_backgroundRect.Inflate(ScreenManager.GraphicsDevice.Viewport.Width / 20, 
            ScreenManager.GraphicsDevice.Viewport.Height / 20);
    }
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        // Update each nested MenuEntry object.
        for(int i = 0; i < menuEntries.Count; i++)
        {
            // Only an active screen marks an entry as selected, so a covered menu highlights none.
            bool isSelected = IsActive && (i == selectedEntry);

            menuEntries[i].Update(this, isSelected, gameTime);
        }
    }
    public override void Draw(GameTime gameTime)
    {
        // make sure our entries are in the right place before we draw them
        UpdateMenuEntryLocations();

        GraphicsDevice graphics = ScreenManager.GraphicsDevice;
        SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
        SpriteFont font = ScreenManager.Font;

        //Draw Background gradient
        spriteBatch.Begin();
        spriteBatch.Draw(m_gradientTexture, m_backgroundRect, new Color(255, 255, 255, TransitionAlpha / 2));
        for(int i = 0; i < menuEntries.Count; i++)
        {
            MenuEntry menuEntry = menuEntries[i];
            bool isSelected = IsActive && (i == selectedEntry);
            menuEntry.Draw(this, isSelected, gameTime);
        }
        float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
        Vector2 titlePosition = new Vector2(graphics.Viewport.Width / 2, graphics.Viewport.Height / 8);
        // Using half the measured string as the origin centres the title on its position.
        Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
        Color titleColor = new Color(192, 192, 192, (byte)(255 * TransitionAlpha));
        float titleScale = GraphUtils.GetFontScale(graphics);
        // The title moves up by 100 times the same squared offset that slides the entries.
        titlePosition.Y -= transitionOffset * 100;
        spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);
        spriteBatch.End();
    }
}
