/*
 * Holds one hotkey event as a serializable set of settable properties: an action ID, three
 * key-down enum values, an integer and a string, filled either by the five-argument constructor or
 * one property at a time.
 */
using IXROREL.CommonLibrary.Model.HotKey;
using System;

namespace IXROREL.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class HotkeyPayload
    {
        public HotkeyPayload()
        {
        }

        /// <summary>
        /// Sets every property except HotKeyStrValue, which stays null unless it is assigned
        /// afterwards.
        /// </summary>
        public HotkeyPayload(
            HotKeyActionID hotKeyAction,
            HotKeyDownEnum hotKeyEnum,
            HotKeyDownEnum hotKeyEnum1,
            HotKeyDownEnum hotKeyEnum2,
            int hotkeyIntValue)
        {
            HotKeyAction = hotKeyAction;
            HotKeyEnum = hotKeyEnum;
            HotKeyEnum1 = hotKeyEnum1;
            HotKeyEnum2 = hotKeyEnum2;
            HotkeyIntValue = hotkeyIntValue;
        }

        public HotKeyActionID HotKeyAction { get; set; }
        public HotKeyDownEnum HotKeyEnum { get; set; }
        public HotKeyDownEnum HotKeyEnum1 { get; set; }
        public HotKeyDownEnum HotKeyEnum2 { get; set; }
        public int HotkeyIntValue { get; set; }
        public string HotKeyStrValue { get; set; }
    }
}
