#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace CatapultAttack_Win;

/// <summary>
/// Full-screen backdrop: the background is fitted to the viewport with its aspect ratio kept, and
/// the title image is drawn on top.
/// </summary>
class BackgroundScreen : GameScreen
{
    #region Fields

    ContentManager content;
    Texture2D backgroundTexture;
    Texture2D nameTexture;

    #endregion

    #region Initialization

    public BackgroundScreen()
    {
        TransitionOnTime = TimeSpan.FromSeconds(0.5);
        TransitionOffTime = TimeSpan.FromSeconds(0.5);
    }
    /// <summary>
    /// Loads graphics content for this screen using its own ContentManager.
    /// </summary>
    public override void LoadContent()
    {
        // The manager is created only once. Reloading reuses it, and UnloadContent releases
        // everything it loaded.
        if(content == null)
            content = new ContentManager(ScreenManager.Game.Services, "Content");

        backgroundTexture = content.Load<Texture2D>("Textures\\background");
        nameTexture = content.Load<Texture2D>("Textures\\name");
    }


    /// <summary>
    /// Unloads graphics content for this screen.
    /// </summary>
    public override void UnloadContent()
    {
        content.Unload();
    }

    #endregion

    #region Update and Draw


    /// <summary>
    /// Updates the background screen. Unlike most screens, this should not
    /// transition off even if it has been covered by another screen: it is
    /// supposed to be covered, after all! This overload forces the
    /// coveredByOtherScreen parameter to false in order to stop the base
    /// Update method wanting to transition off.
    /// </summary>
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.Update(gameTime, otherScreenHasFocus, false);
    }


    /// <summary>
    /// Draws the background screen.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
        // Black fills the bars left where the fitted background does not cover the viewport.
        ScreenManager.GraphicsDevice.Clear(Color.Black);

        SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
        Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
        float scale = 0f;
        float scaleX = (float)viewport.Width / (float)backgroundTexture.Width;
        float scaleY = (float)viewport.Height / (float)backgroundTexture.Height;
        // The smaller ratio is used so the whole texture fits. Example: a 1024x1024 texture in a
        // 1280x720 viewport gives scale 0.703, drawn 720x720 at x = 280.
        if(scaleX < scaleY)
            scale = scaleX;
        else
            scale = scaleY;
        int width = (int)(backgroundTexture.Width * scale);
        int height = (int)(backgroundTexture.Height * scale);
        int x = (viewport.Width - width) / 2;
        int y = (viewport.Height - height) / 2;
        Rectangle rect = new Rectangle(x, y, width, height);
        float fontScale = GraphUtils.GetFontScale(ScreenManager.GraphicsDevice);
        spriteBatch.Begin();

        spriteBatch.Draw(backgroundTexture, rect, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));

        // The title is centred on its scaled width and its top sits at a sixteenth of the viewport
        // height. It uses the font scale so it sizes along with the text.
        spriteBatch.Draw(nameTexture, new Vector2((viewport.Width - nameTexture.Width * fontScale) / 2, viewport.Height / 16), null  , new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha), 
            0f, new Vector2(0,0), fontScale, SpriteEffects.None, 0f);

        spriteBatch.End();
    }


    #endregion
}
