/*
 * Carries a width and height as public mutable float fields, set together by the constructor.
 */
namespace MIVOVEX.Core.Service.Display
{
    public class AutoLayoutDisplays
    {
        public float Width;

        public float Height;

        public AutoLayoutDisplays(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }
}
