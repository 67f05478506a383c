/*
 * Width and height pair, printed as, for example, "1920x1080".
 */
namespace Igloo.Core.WIN32
{
    public class Resolution
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public override string ToString()
        {
            return $"{Width}x{Height}";
        }
    }
}
