/*
 * Converts between a Farseer Transform and an XNA Matrix: the rotation's columns go to M11/M12 and
 * M21/M22 and the position to M41/M42, with the rest left as identity. The last two methods map an
 * item's Position through its body's transform into world space, and from there back into the
 * body's local frame.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace CatapultAttack_Win
{
    class MathTools
    {
        public static void ConvertTransform2Matrix(Transform i_transform, out Matrix o_matrix)
        {
            o_matrix = Matrix.Identity;
            o_matrix.M11 = i_transform.R.col1.X;
            o_matrix.M12 = i_transform.R.col1.Y;
            o_matrix.M21 = i_transform.R.col2.X;
            o_matrix.M22 = i_transform.R.col2.Y;
            o_matrix.M41 = i_transform.Position.X;
            o_matrix.M42 = i_transform.Position.Y;
        }

        public static void ConvertMatrix2Transform(Matrix i_matrix, out Transform o_transform)
        {
            o_transform = new Transform();
            o_transform.R.col1.X = i_matrix.M11;
            o_transform.R.col1.Y = i_matrix.M12;
            o_transform.R.col2.X = i_matrix.M21;
            o_transform.R.col2.Y = i_matrix.M22;
            o_transform.Position.X = i_matrix.M41;
            o_transform.Position.Y = i_matrix.M42;
        }

        public static Vector2 GetChildWorldPos(Item i_item)
        {
            Transform l_world;
            i_item.getBody().GetTransform(out l_world);

            // Item.Position is taken as a point in the body's local frame and transformed by the
            // body's world rotation and position.
            return MathUtils.Multiply(ref l_world, i_item.Position);
        }

        public static Vector2 GetChildLocalPos(Item i_item)
        {
            Vector2 l_worldPos = GetChildWorldPos(i_item);
            return i_item.getBody().GetLocalPoint(ref l_worldPos);
        }
    }
}
