// Stand-in for Farseer Physics 3: a contact's normal and points in world coordinates.
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    public struct WorldManifold
    {
        /// <summary>Unit normal pointing from fixture A to fixture B.</summary>
        public Vector2 Normal;

        /// <summary>Contact points, midway between the two surfaces; unused slots are zero.</summary>
        public Vector2[] Points;
    }
}
