/*
 * Plays a sprite-sheet animation on a square quad and marks the item for removal after the last
 * row of frames. load builds the quad around Position with half-size Radius and gets the frame
 * grid from the texture size. update moves a frame origin, kept in 0–1 texture space, forward on a
 * fixed delay. draw turns that origin into per-vertex texture coordinates before calling the base
 * draw. Radius and Position must be set before load, and load must run before update or draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace CatapultAttack_Win;

public class AnimationItem : Item
{
    #region Animation
    private TimeSpan m_elapsedTime = TimeSpan.Zero;
    /// <summary>
    /// Time each frame stays on screen; update moves forward at most one frame per call.
    /// </summary>
    private TimeSpan m_animation_delay = TimeSpan.FromSeconds(0.07);
    //Frame pos is specified between 0 and 1, main class of items specifies actual positions
    //to be converted to verticies
    private Vector2 m_frame_pos = Vector2.Zero;
    private Vector2 m_frame_size = new Vector2(128, 128);
    public float Radius;
    private Vector2 m_frames_count;
    #endregion

    public override void draw()
    {
        // Culling is off so the quad shows whichever way its vertices wind; clamping keeps
        // coordinates of exactly 0 or 1 from sampling the opposite edge of the sheet.
        m_level.GetGraphicsDevice().RenderState.CullMode = CullMode.None;
        m_level.GetGraphicsDevice().SamplerStates[0].AddressU = TextureAddressMode.Clamp;
        m_level.GetGraphicsDevice().SamplerStates[0].AddressV = TextureAddressMode.Clamp;

        Vector2 pMin, pMax;
        getBBox(out pMin, out pMax);
        for(int i = 0; i < m_vertices.Length; i++)
        {
            // The vertex's place in the bounding box, from 0 to 1, is shrunk to one frame's share
            // of the sheet and offset by the frame origin; with 4 frames across and origin 0.25,
            // the right edge maps to 0.25 + 1/4 = 0.5.
            m_vertices[i].TextureCoordinate.X = m_frame_pos.X + (m_vertices[i].Position.X - pMin.X) / (pMax.X - pMin.X) / m_frames_count.X;
            m_vertices[i].TextureCoordinate.Y = (m_frame_pos.Y + (m_vertices[i].Position.Y - pMin.Y) / (pMax.Y - pMin.Y) / m_frames_count.Y);
        }

        base.draw();
    }

    public override void update(GameTime gameTime)
    {
        m_elapsedTime += gameTime.ElapsedGameTime;
        Vector2 temp = new Vector2(1f / m_frames_count.X, 1f / m_frames_count.Y);
        //Animation only
        if(m_elapsedTime > m_animation_delay)
        {
            // Subtracting keeps the leftover time for the next frame.
            m_elapsedTime -= m_animation_delay;
            m_frame_pos.X += temp.X;
        }
        //If we reached end of the line
        if(m_frame_pos.X > 1f - temp.X)
        {
            // With a 512x256 sheet (4 by 2 frames), X steps 0, 0.25, 0.5, 0.75, then 1.0, which
            // passes 0.75, so X wraps and Y becomes 0.5; the next wrap makes Y 1.0, which passes
            // 0.5 and removes the item.
            m_frame_pos.X = 0f;
            m_frame_pos.Y += temp.Y;
        }
        //If we reached second last frame, delete ourselfs
        if(m_frame_pos.Y > 1f - temp.Y)
        {
            m_to_be_removed = true;
            m_frame_pos = Vector2.Zero;
        }
        base.update(gameTime);
    }

    public override void prescale()
    {

    }

    //Load up effect and some specific stuff
    public override void load()
    {
        m_effect.Texture = m_level.GetContentManager().Load<Texture2D>("Textures\\animation");
        m_vertices = new VertexPositionTexture[4];
        m_vertices[0].Position = new Vector3(Position.X - Radius, Position.Y - Radius, 0);
        m_vertices[1].Position = new Vector3(Position.X + Radius, Position.Y - Radius, 0);
        m_vertices[2].Position = new Vector3(Position.X + Radius, Position.Y + Radius, 0);
        m_vertices[3].Position = new Vector3(Position.X - Radius, Position.Y + Radius, 0);
        m_frames_count = new Vector2(m_effect.Texture.Width / m_frame_size.X, m_effect.Texture.Height / m_frame_size.Y);
    }

}
