// Stand-in for Farseer Physics 3: convex polygon shape.
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Collision.Shapes
{
    public class PolygonShape : Shape
    {
        // The vertices in counter-clockwise order (positive signed area) and their outward edge
        // normals; normals[i] belongs to the edge from points[i] to points[i + 1].
        internal readonly Vector2[] points;
        internal readonly Vector2[] normals;

        internal PolygonShape(Vertices vertices)
        {
            Vertices = vertices;

            int n = vertices.Count;
            float area = 0.0f;
            for (int i = 0; i < n; ++i)
                area += MathUtils.Cross(vertices[i], vertices[(i + 1) % n]);

            points = new Vector2[n];
            for (int i = 0; i < n; ++i)
                points[i] = area >= 0.0f ? vertices[i] : vertices[n - 1 - i];

            normals = new Vector2[n];
            for (int i = 0; i < n; ++i)
            {
                Vector2 edge = points[(i + 1) % n] - points[i];
                normals[i] = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
            }
        }

        /// <summary>Vertices in the body's frame, as given.</summary>
        public Vertices Vertices { get; private set; }

        internal override void ComputeMass(float density, out float mass, out Vector2 center, out float inertia)
        {
            // Fan of triangles from the first vertex.
            Vector2 o = points[0];
            float area = 0.0f;
            float second = 0.0f; // second moment about o, per unit density
            Vector2 sum = Vector2.Zero;
            for (int i = 1; i + 1 < points.Length; ++i)
            {
                Vector2 e1 = points[i] - o;
                Vector2 e2 = points[i + 1] - o;
                float a = 0.5f * MathUtils.Cross(e1, e2);
                area += a;
                sum += a * (e1 + e2) / 3.0f;
                second += a / 6.0f * (Vector2.Dot(e1, e1) + Vector2.Dot(e1, e2) + Vector2.Dot(e2, e2));
            }

            mass = density * area;
            Vector2 c = area > 0.0f ? sum / area : Vector2.Zero; // relative to o
            center = o + c;
            // Move the second moment from o to the centroid, then to the body origin.
            inertia = density * second - mass * c.LengthSquared() + mass * center.LengthSquared();
        }

        internal override void ComputeAabb(ref Transform xf, out Vector2 min, out Vector2 max)
        {
            min = max = MathUtils.Multiply(ref xf, points[0]);
            for (int i = 1; i < points.Length; ++i)
            {
                Vector2 v = MathUtils.Multiply(ref xf, points[i]);
                min = Vector2.Min(min, v);
                max = Vector2.Max(max, v);
            }
        }
    }
}
