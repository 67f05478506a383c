/*
 * Maps a keyboard modifier choice to a HotKeyPayload. HotKeyEnum gets the combined modifier value,
 * while HotKeyEnum1 and HotKeyEnum2 get the individual keys, with Ctrl always first in the two-key
 * cases.
 */
using ML.CommonLibrary.Model.Bridge;

namespace ML.CommonLibrary.Model.HotKey
{
    public static class HotKeyModifiers
    {
        /// <summary>
        /// A new payload is built on each call. For single-key modifiers only HotKeyEnum and
        /// HotKeyEnum1 are set, so HotKeyEnum2 keeps whatever value the HotKeyPayload constructor
        /// leaves.
        /// </summary>
        public static HotKeyPayload GetHotKeyDownValues(KeyboardModifier modifier)
        {
            HotKeyPayload hotKeyPayload = new HotKeyPayload();
            switch (modifier)
            {
                case KeyboardModifier.CtrlKey:
                    hotKeyPayload.HotKeyEnum = HotKeyDownEnum.CTRL;
                    hotKeyPayload.HotKeyEnum1 = HotKeyDownEnum.CTRL;
                    break;
                // Example: CtrlAltKey yields CTRL_ALT, then CTRL, then ALT.
                case KeyboardModifier.CtrlAltKey:
                    hotKeyPayload.HotKeyEnum = HotKeyDownEnum.CTRL_ALT;
                    hotKeyPayload.HotKeyEnum1 = HotKeyDownEnum.CTRL;
                    hotKeyPayload.HotKeyEnum2 = HotKeyDownEnum.ALT;
                    break;
                case KeyboardModifier.CtrlShiftKey:
                    hotKeyPayload.HotKeyEnum = HotKeyDownEnum.CTRL_SHIFT;
                    hotKeyPayload.HotKeyEnum1 = HotKeyDownEnum.CTRL;
                    hotKeyPayload.HotKeyEnum2 = HotKeyDownEnum.SHIFT;
                    break;
                // Alt and Shift follow the Ctrl pattern: the same value is written to both the
                // combined and the first field.
                case KeyboardModifier.AltKey:
                    hotKeyPayload.HotKeyEnum = HotKeyDownEnum.ALT;
                    hotKeyPayload.HotKeyEnum1 = HotKeyDownEnum.ALT;
                    break;
                case KeyboardModifier.ShiftKey:
                    hotKeyPayload.HotKeyEnum = HotKeyDownEnum.SHIFT;
                    hotKeyPayload.HotKeyEnum1 = HotKeyDownEnum.SHIFT;
                    break;
                // None sets all three fields to NONE explicitly, unlike the single-key cases.
                case KeyboardModifier.None:
                    hotKeyPayload.HotKeyEnum = HotKeyDownEnum.NONE;
                    hotKeyPayload.HotKeyEnum1 = HotKeyDownEnum.NONE;
                    hotKeyPayload.HotKeyEnum2 = HotKeyDownEnum.NONE;
                    break;
                // Any other value, such as an integer cast to the enum, falls back to all NONE
                // like None, so the caller gets an empty hotkey instead of an exception.
                default:
                    hotKeyPayload.HotKeyEnum = HotKeyDownEnum.NONE;
                    hotKeyPayload.HotKeyEnum1 = HotKeyDownEnum.NONE;
                    hotKeyPayload.HotKeyEnum2 = HotKeyDownEnum.NONE;
                    break;
            }
            return hotKeyPayload;
        }
    }
}
