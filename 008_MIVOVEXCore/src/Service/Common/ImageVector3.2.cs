/*
 * The three-component counterpart of ImageVector2, used for IFeatureImage.Offset. Equality,
 * hashing, operators and formatting follow the same rules, with Z added.
 */
using System;
using Windows.Foundation;

namespace MIVOVEX.Core.Service.Common
{
    public struct ImageVector3 : IEquatable<ImageVector3>, IFormattable
    {
        public ImageVector3(float xyz)
        {
            X = xyz;
            Y = xyz;
            Z = xyz;
        }

        public ImageVector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X;

        public float Y;

        public float Z;

        /// <summary>
        /// Uses exact float comparison, so a vector with a NaN component is not equal even to
        /// itself.
        /// </summary>
        public bool Equals(ImageVector3 other)
        {
            return (X == other.X && Y == other.Y && Z == other.Z);
        }

        public override bool Equals(object obj)
        {
            if (obj is ImageVector3)
                return Equals((ImageVector3)obj);

            return false;
        }

        /// <summary>
        /// Combines the hashes in order: X times 397, XOR Y, times 397 again, then XOR Z. This
        /// places each component at a different multiplier. unchecked lets the products wrap.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var x = (X.GetHashCode() * 397);
                x ^= Y.GetHashCode();
                x *= 397;
                x ^= Z.GetHashCode();

                return x;
            }
        }

        public static ImageVector3 operator +(ImageVector3 a, ImageVector3 b)
        {
            return new ImageVector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static ImageVector3 operator -(ImageVector3 a, ImageVector3 b)
        {
            return new ImageVector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static ImageVector3 operator -(ImageVector3 a)
        {
            return new ImageVector3(-a.X, -a.Y, -a.Z);
        }

        /// <summary>
        /// Multiplies per component: (1,2,3)*(2,2,2) gives (2,4,6).
        /// </summary>
        public static ImageVector3 operator *(ImageVector3 a, ImageVector3 b)
        {
            return new ImageVector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        }

        /// <summary>
        /// A zero component in b gives infinity or NaN instead of an exception.
        /// </summary>
        public static ImageVector3 operator /(ImageVector3 a, ImageVector3 b)
        {
            return new ImageVector3(a.X / b.X, a.Y / b.Y, a.Z / b.Z);
        }

        /// <summary>
        /// The format argument is ignored, so the output looks like "(1 2 3)".
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return string.Format(formatProvider, "({0} {1} {2})", X, Y, Z);
        }
    }
}
