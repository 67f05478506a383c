/*
 * Mutable three-component float vector; IsZero holds only when X, Y and Z are all exactly 0.
 */
namespace MIVOVEX.Core.Service.Common
{
    public struct ImageVector3
    {
        public ImageVector3(float x = 0f, float y = 0f, float z = 0f)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        public bool IsZero => X == 0f && Y == 0f && Z == 0f;
    }
}
