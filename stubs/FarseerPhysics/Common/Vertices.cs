// Stand-in for Farseer Physics 3: a list of polygon vertices.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    public class Vertices : List<Vector2>
    {
    }
}
