/*
 * Physics world that also holds the camera for the level. Points passed to UpdateBBox grow a
 * running bounding box, SetScreenDimensions records the viewport and its title-safe area, and
 * UpdateCamera then pads the box and builds an orthographic projection and a view centred on it.
 * UpdateCamera divides by the screen size, so SetScreenDimensions has to be called first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CatapultAttack_Win
{
    //own world class
    //  used to reference to matrices and calculate projection
    public class WorldExt : FarseerPhysics.Dynamics.World
    {
        /// <summary>
        /// Read by other code, for example ThrowPower, to map between screen and world.
        /// </summary>
        public Matrix m_view = Matrix.Identity;
        /// <summary>
        /// Starts at the largest value so the first UpdateBBox point becomes the minimum.
        /// </summary>
        public Vector2 m_vMin = new Vector2(float.MaxValue, float.MaxValue);
        /// <summary>
        /// Starts at the smallest value so the first point becomes the maximum.
        /// </summary>
        public Vector2 m_vMax = new Vector2(float.MinValue, float.MinValue);

        public Matrix m_world;
        public Matrix m_projection;

        // define projection step by step
        private Rectangle m_rectSafeArea;
        /// <summary>
        /// Stays zero until SetScreenDimensions, and UpdateCamera divides by it.
        /// </summary>
        private Vector2 m_vScreenDimensions = Vector2.Zero;

        /// <summary>
        /// Shared material and damping values, kept as constants on the world.
        /// </summary>
        public const float m_density = 0.1f;
        public const float m_restitution = 0.2f;
        public const float m_friction = 0.5f;
        public const float m_linear_damping = 0.3f;
        public const float m_angular_damping = 0.3f;

        /// <summary>
        /// World Y one half viewport height below the box's maximum Y, set by UpdateCamera.
        /// </summary>
        public float m_lowerBorder;

        public WorldExt(Vector2 i_gravity) : base(i_gravity)
        {
            // Sets a uniform 0.01 scale in X and Y, leaving Z unchanged.
            m_world = Matrix.CreateScale(.01f, .01f, 1);
        }

        public void SetScreenDimensions(Viewport i_viewport)
        {
            // The safe area and full size together give the fraction of the screen UpdateCamera
            // pads for.
            m_rectSafeArea = i_viewport.TitleSafeArea;
            m_vScreenDimensions = new Vector2(i_viewport.Width, i_viewport.Height);
        }

        public void UpdateBBox(Vector2 i_bbox_pos)
        {
            // Grows the box to include the point; the box never shrinks.
            Vector2.Max(ref m_vMax, ref i_bbox_pos, out m_vMax);
            Vector2.Min(ref m_vMin, ref i_bbox_pos, out m_vMin);
        }

        /// <summary>
        /// Changes m_vMin and m_vMax in place, so a second call without a reset pads the already
        /// padded box again.
        /// </summary>
        public void UpdateCamera()
        {
            // keep aspect ratio
            Vector2 uniformRect = new Vector2(
                m_rectSafeArea.Width / m_vScreenDimensions.X * (m_vMax.X - m_vMin.X),
                m_rectSafeArea.Height / m_vScreenDimensions.Y * (m_vMax.Y - m_vMin.Y));

            // For each axis, diff is the box size minus the safe-area fraction of that size.
            Vector2 diff = m_vMax - (m_vMin + uniformRect);

            // With a 1280 by 720 screen, a 1152 by 648 safe area and a box 100 wide, the safe
            // share is 90 and diff is 10, so 5 is added on each side and the box becomes 110 wide.
            Vector2 add = diff * 0.5f;

            m_vMax += add;
            m_vMin -= add;

            // obtian the sizes of the rectangle picked
            Vector2 deltas = new Vector2(m_vMax.X - m_vMin.X, m_vMax.Y - m_vMin.Y);

            // Screen shape, compared below with the box shape to decide which side sets the scale.
            float glassRatio = m_vScreenDimensions.X / m_vScreenDimensions.Y;
            float gameRatio = deltas.X / deltas.Y;

            // ofsetting viewport with greater base of our rectangle
            float viewportWidth = 0;
            float viewportHeight = 0;

            // If the box is wider than the screen, the width is kept and the height is grown to
            // the screen's ratio; a 110 by 40 box on a 16:9 screen gives a view about 110 by 61.9.
            if (glassRatio < gameRatio)
            {
                viewportWidth = m_vMax.X - m_vMin.X;
                viewportHeight = (m_vMax.X - m_vMin.X) / glassRatio;
            }
            else
            {
                // Otherwise the height is kept and the width is grown, so the whole box always
                // fits.
                viewportWidth = (m_vMax.Y - m_vMin.Y) * glassRatio;
                viewportHeight = m_vMax.Y - m_vMin.Y;
            }

            // Near 0 and far 1 match the depth-0 points that ThrowPower unprojects.
            m_projection = Matrix.CreateOrthographic(viewportWidth, viewportHeight, 0, 1);

            // center
            float addY = (viewportHeight - (m_vMax.Y - m_vMin.Y)) * 0.5f;

            addY = 0;

            // Middle of the padded box, used as the point the camera looks at.
            Vector2 center = new Vector2((m_vMax.X + m_vMin.X) * 0.5f,
                                     (m_vMax.Y + m_vMin.Y) * 0.5f - addY);

            // The camera looks along +Z with up set to -Y, so world Y grows downward on screen
            // like pixel rows.
            m_view = Matrix.CreateLookAt(new Vector3(center.X, center.Y, 0),
                                    new Vector3(center.X, center.Y, 1),
                                    new Vector3(0, -1, 0));

            // Half a view height past the box's bottom edge.
            m_lowerBorder = m_vMax.Y + viewportHeight/2;
        }
    }
}
