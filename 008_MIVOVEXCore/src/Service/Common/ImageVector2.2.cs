/*
 * A two-component float vector, used for sizes such as IFeatureImage.SourceSize. Equality compares
 * both components exactly with ==, and the hash is built from the same two components, so equal
 * vectors hash alike. Operators work component by component and return new values.
 */
using System;
using Windows.Foundation;

namespace MIVOVEX.Core.Service.Common
{
    public struct ImageVector2 : IEquatable<ImageVector2>, IFormattable
    {
        public ImageVector2(float xy)
        {
            X = xy;
            Y = xy;
        }

        public ImageVector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X;

        public float Y;

        public bool Equals(ImageVector2 other)
        {
            return (X == other.X && Y == other.Y);
        }

        public override bool Equals(object obj)
        {
            if (obj is ImageVector2)
                return Equals((ImageVector2)obj);

            return false;
        }

        /// <summary>
        /// Multiplying the X hash by 397 before the XOR usually gives swapped vectors such as (1,2)
        /// and (2,1) different hashes. unchecked keeps the product wrapping on overflow, even in a
        /// checked build.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (X.GetHashCode() * 397) ^ Y.GetHashCode();
            }
        }

        public static ImageVector2 operator +(ImageVector2 a, ImageVector2 b)
        {
            return new ImageVector2(a.X + b.X, a.Y + b.Y);
        }

        public static ImageVector2 operator -(ImageVector2 a, ImageVector2 b)
        {
            return new ImageVector2(a.X - b.X, a.Y - b.Y);
        }

        public static ImageVector2 operator -(ImageVector2 a)
        {
            return new ImageVector2(-a.X, -a.Y);
        }

        /// <summary>
        /// Multiplies per component and is not a dot product: (2,3)*(4,5) gives (8,15).
        /// </summary>
        public static ImageVector2 operator *(ImageVector2 a, ImageVector2 b)
        {
            return new ImageVector2(a.X * b.X, a.Y * b.Y);
        }

        /// <summary>
        /// A zero component in b yields infinity or NaN under float rules instead of throwing.
        /// </summary>
        public static ImageVector2 operator /(ImageVector2 a, ImageVector2 b)
        {
            return new ImageVector2(a.X / b.X, a.Y / b.Y);
        }

        /// <summary>
        /// The format argument is ignored, and only formatProvider affects the output, for example
        /// "(1.5 2)".
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return string.Format(formatProvider, "({0} {1})", X, Y);
        }
    }
}
