/*
 * Holds a resolution as integer Width and Height alongside a ResValue string, with no validation.
 */
namespace MIVOVEX.Core.ViewModel.Display
{
    public class DisplayResolutionInfo
    {
        public int Width
        {
            get; set;
        }
        public int Height
        {
            get; set;
        }
        public string ResValue
        {
            get; set;
        }
    }
}
