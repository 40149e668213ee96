// Stand-in for Farseer Physics 3: contact points between circles and convex polygons.
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Collision
{
    internal struct ManifoldPoint
    {
        /// <summary>
        /// Here the point is held in world coordinates; Farseer, like Box2D, keeps manifold points
        /// in a body's local frame and gets world points through WorldManifold.
        /// </summary>
        internal Vector2 Point;     // world, midway between the surfaces
        internal float Separation;  // negative when the shapes overlap
        internal int Id;            // which features met, to carry impulses over between steps

        internal float NormalImpulse;
        internal float TangentImpulse;

        // Velocity solver data.
        internal Vector2 rA, rB;
        /// <summary>
        /// These solver values sit on the manifold point here, while Farseer keeps them in the
        /// contact solver's own constraint points.
        /// </summary>
        internal float NormalMass, TangentMass, VelocityBias;
    }

    /// <summary>
    /// This is a class here, so the caller's manifold is filled in place; Farseer's Manifold is a
    /// struct.
    /// </summary>
    internal class Manifold
    {
        internal Vector2 Normal; // unit, from A to B
        internal int PointCount;
        internal readonly ManifoldPoint[] Points = new ManifoldPoint[2];

        internal void Add(Vector2 point, float separation, int id)
        {
            Points[PointCount] = new ManifoldPoint { Point = point, Separation = separation, Id = id };
            ++PointCount;
        }
    }

    internal static class Narrowphase
    {
        // Shapes closer than this count as touching.
        const float Margin = Settings.LinearSlop;

        internal static void Collide(Fixture fixtureA, Fixture fixtureB, Manifold manifold)
        {
            manifold.PointCount = 0;
            Transform xfA, xfB;
            fixtureA.Body.GetTransform(out xfA);
            fixtureB.Body.GetTransform(out xfB);

            CircleShape circleA = fixtureA.Shape as CircleShape;
            CircleShape circleB = fixtureB.Shape as CircleShape;

            if (circleA != null && circleB != null)
                Circles(circleA, ref xfA, circleB, ref xfB, manifold);
            else if (circleA == null && circleB == null)
                Polygons((PolygonShape)fixtureA.Shape, ref xfA, (PolygonShape)fixtureB.Shape, ref xfB, manifold);
            else if (circleB != null)
                PolygonCircle((PolygonShape)fixtureA.Shape, ref xfA, circleB, ref xfB, manifold);
            else
            {
                PolygonCircle((PolygonShape)fixtureB.Shape, ref xfB, circleA, ref xfA, manifold);
                manifold.Normal = -manifold.Normal;
            }
        }

        static void Circles(CircleShape a, ref Transform xfA, CircleShape b, ref Transform xfB, Manifold manifold)
        {
            Vector2 pA = MathUtils.Multiply(ref xfA, a.Position);
            Vector2 pB = MathUtils.Multiply(ref xfB, b.Position);
            Vector2 d = pB - pA;
            float distance = d.Length();
            float separation = distance - a.radius - b.radius;
            // Here circles up to LinearSlop apart still make a contact; Box2D reports circles only
            // when their centres are no farther apart than the sum of the radii.
            if (separation > Margin)
                return;

            Vector2 normal = distance > 1e-6f ? d / distance : Vector2.UnitX;
            manifold.Normal = normal;
            manifold.Add(pA + normal * (a.radius + 0.5f * separation), separation, 0);
        }

        // The normal points from the polygon to the circle.
        static void PolygonCircle(PolygonShape polygon, ref Transform xfP, CircleShape circle, ref Transform xfC, Manifold manifold)
        {
            // Work in the polygon's frame.
            Vector2 c = MathUtils.MultiplyT(ref xfP.R, MathUtils.Multiply(ref xfC, circle.Position) - xfP.Position);
            float r = circle.radius;
            Vector2[] points = polygon.points;
            int count = points.Length;

            int edge = 0;
            float maxSeparation = float.MinValue;
            for (int i = 0; i < count; ++i)
            {
                float s = Vector2.Dot(polygon.normals[i], c - points[i]);
                if (s > r + Margin)
                    return;
                if (s > maxSeparation)
                {
                    maxSeparation = s;
                    edge = i;
                }
            }

            Vector2 v1 = points[edge];
            Vector2 v2 = points[(edge + 1) % count];
            Vector2 normal = polygon.normals[edge];
            float separation = maxSeparation - r;

            // Outside the polygon and beyond an end of the nearest edge: the corner is nearest.
            if (maxSeparation > 1e-6f)
            {
                Vector2 corner = v1;
                bool nearCorner = Vector2.Dot(c - v1, v2 - v1) <= 0.0f;
                if (!nearCorner && Vector2.Dot(c - v2, v1 - v2) <= 0.0f)
                {
                    corner = v2;
                    nearCorner = true;
                }
                if (nearCorner)
                {
                    Vector2 d = c - corner;
                    float distance = d.Length();
                    separation = distance - r;
                    if (separation > Margin)
                        return;
                    normal = d / distance;
                }
            }

            Vector2 point = c - normal * (r + 0.5f * separation);
            manifold.Normal = MathUtils.Multiply(ref xfP.R, normal);
            manifold.Add(MathUtils.Multiply(ref xfP, point), separation, 0);
        }

        // Separating axis test over the edge normals of both polygons; the face that separates
        // most is the reference face, and the most opposed edge of the other polygon is clipped
        // against its sides, giving up to two points.
        static void Polygons(PolygonShape a, ref Transform xfA, PolygonShape b, ref Transform xfB, Manifold manifold)
        {
            Vector2[] va, na, vb, nb;
            ToWorld(a, ref xfA, out va, out na);
            ToWorld(b, ref xfB, out vb, out nb);

            int edgeA, edgeB;
            float separationA = MaxSeparation(va, na, vb, out edgeA);
            // Here polygons have no skin radius and are tested against LinearSlop; Farseer tests
            // against the sum of both polygons' radii, each twice LinearSlop by default.
            if (separationA > Margin)
                return;
            float separationB = MaxSeparation(vb, nb, va, out edgeB);
            if (separationB > Margin)
                return;

            // Prefer A's face unless B's is clearly better, so the choice does not flicker.
            bool flip = separationB > separationA + Settings.LinearSlop;
            // Here B's face is taken only when its separation beats A's by more than LinearSlop;
            // Farseer instead compares it with 0.98 times A's separation plus 0.001.
            Vector2[] refPoints = flip ? vb : va;
            Vector2[] incPoints = flip ? va : vb;
            Vector2[] incNormals = flip ? na : nb;
            int edge = flip ? edgeB : edgeA;
            Vector2 n = flip ? nb[edgeB] : na[edgeA];
            Vector2 v1 = refPoints[edge];
            Vector2 v2 = refPoints[(edge + 1) % refPoints.Length];

            int incident = 0;
            float minDot = float.MaxValue;
            for (int i = 0; i < incNormals.Length; ++i)
            {
                float d = Vector2.Dot(incNormals[i], n);
                if (d < minDot)
                {
                    minDot = d;
                    incident = i;
                }
            }

            int id1 = incident;
            int id2 = (incident + 1) % incPoints.Length;
            Vector2 w1 = incPoints[id1];
            Vector2 w2 = incPoints[id2];

            Vector2 t = Vector2.Normalize(v2 - v1);
            if (!Clip(ref w1, ref id1, ref w2, ref id2, -t, -Vector2.Dot(t, v1), 0xF0))
                return;
            if (!Clip(ref w1, ref id1, ref w2, ref id2, t, Vector2.Dot(t, v2), 0xF1))
                return;

            manifold.Normal = flip ? -n : n;
            int key = (flip ? 1 << 16 : 0) | (edge << 8);
            float s1 = Vector2.Dot(n, w1 - v1);
            if (s1 <= Margin)
                manifold.Add(w1 - 0.5f * s1 * n, s1, key | id1);
            float s2 = Vector2.Dot(n, w2 - v1);
            if (s2 <= Margin)
                manifold.Add(w2 - 0.5f * s2 * n, s2, key | id2);
        }

        static void ToWorld(PolygonShape polygon, ref Transform xf, out Vector2[] points, out Vector2[] normals)
        {
            int count = polygon.points.Length;
            points = new Vector2[count];
            normals = new Vector2[count];
            for (int i = 0; i < count; ++i)
            {
                points[i] = MathUtils.Multiply(ref xf, polygon.points[i]);
                normals[i] = MathUtils.Multiply(ref xf.R, polygon.normals[i]);
            }
        }

        static float MaxSeparation(Vector2[] points1, Vector2[] normals1, Vector2[] points2, out int edge)
        {
            edge = 0;
            float best = float.MinValue;
            for (int i = 0; i < points1.Length; ++i)
            {
                float s = float.MaxValue;
                for (int j = 0; j < points2.Length; ++j)
                {
                    float d = Vector2.Dot(normals1[i], points2[j] - points1[i]);
                    if (d < s)
                        s = d;
                }
                if (s > best)
                {
                    best = s;
                    edge = i;
                }
            }
            return best;
        }

        // Keeps the part of segment p1-p2 where dot(normal, p) <= offset; false if none is left.
        static bool Clip(ref Vector2 p1, ref int id1, ref Vector2 p2, ref int id2, Vector2 normal, float offset, int clipId)
        {
            float d1 = Vector2.Dot(normal, p1) - offset;
            float d2 = Vector2.Dot(normal, p2) - offset;
            if (d1 > 0.0f && d2 > 0.0f)
                return false;

            Vector2 cut = p1 + (p2 - p1) * (d1 / (d1 - d2));
            if (d1 > 0.0f)
            {
                p1 = cut;
                id1 = clipId;
            }
            else if (d2 > 0.0f)
            {
                p2 = cut;
                id2 = clipId;
            }
            return true;
        }
    }
}
