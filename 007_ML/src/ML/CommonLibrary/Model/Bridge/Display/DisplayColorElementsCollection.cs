/*
 * Pairs one display's brightness and contrast color elements in a single settable object.
 */
using ML.CommonLibrary.Model.Display;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    public class DisplayColorElementsCollection
    {
        public DisplayColorElements BrightnessDisplayColorElements { get; set; }
        public DisplayColorElements ContrastDisplayColorElements { get; set; }
    }
}
