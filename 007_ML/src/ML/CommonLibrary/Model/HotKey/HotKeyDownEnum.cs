using System;

namespace ML.CommonLibrary.Model.HotKey
{
    /// <summary>
    /// Single modifiers are distinct bits, so they can be combined with OR.
    /// </summary>
    [Flags]
    public enum HotKeyDownEnum
    {
        /// <summary>
        /// NONE
        /// </summary>
        NONE = 0x0,

        /// <summary>
        /// ALT
        /// </summary>
        ALT = 0x1,

        /// <summary>
        /// CTRL
        /// </summary>
        CTRL = 0x2,

        /// <summary>
        /// SHIFT
        /// </summary>
        SHIFT = 0x4,

        /// <summary>
        /// CTRL_ALT is 3 (2 | 1) and CTRL_SHIFT is 6 (2 | 4).
        /// </summary>
        CTRL_ALT = CTRL | ALT,
        CTRL_SHIFT = CTRL | SHIFT,
        // Names the tray uses.
        KeyDownAlt = ALT,
        KeyDownCtrl = CTRL,
        KeyDownShift = SHIFT,
        KeyDownCtrlAlt = CTRL_ALT,
        KeyDownCtrlShift = CTRL_SHIFT,
        // The front end shows these as Ctrl+Alt and Ctrl+Shift.
        Win_Alt = CTRL_ALT,
        Win_Ctrl = CTRL_SHIFT
    }
}
