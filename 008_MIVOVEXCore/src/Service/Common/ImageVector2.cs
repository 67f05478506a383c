/*
 * Mutable pair of float coordinates; IsZero holds only when both are exactly 0.
 */
namespace MIVOVEX.Core.Service.Common
{
    public struct ImageVector2
    {
        public ImageVector2(float x = 0f, float y = 0f)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public bool IsZero => X == 0f && Y == 0f;
    }
}
