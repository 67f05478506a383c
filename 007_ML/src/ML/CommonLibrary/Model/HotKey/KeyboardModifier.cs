using System;

namespace ML.CommonLibrary.Model.HotKey
{
    /// <summary>
    /// WinKey (8) is a separate bit from Alt, Ctrl and Shift.
    /// </summary>
    [Flags]
    public enum KeyboardModifier
    {
        None = 0x0,
        AltKey = 0x1,
        CtrlKey = 0x2,
        ShiftKey = 0x4,
        WinKey = 0x8,
        /// <summary>
        /// The combined values are written as literals: 3 = Ctrl|Alt, 6 = Ctrl|Shift and 5 =
        /// Alt|Shift.
        /// </summary>
        CtrlAltKey = 3,
        CtrlShiftKey = 6,
        AltShiftKey = 5,
        // Names the tray uses; the values are the RegisterHotKey modifier masks.
        MOD_ALT = AltKey,
        MOD_CONTROL = CtrlKey,
        Alt = AltKey,
        Ctrl = CtrlKey,
        Shift = ShiftKey,
        CtrlAlt = CtrlAltKey,
        CtrlShift = CtrlShiftKey
    }
}
