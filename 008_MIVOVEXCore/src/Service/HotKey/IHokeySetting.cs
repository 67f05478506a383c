/*
 * Read-only view of one hotkey setting, pairing an action with two key-down values; only
 * HotkeyStrValue can be reassigned.
 */
using ML.CommonLibrary.Model.HotKey;

namespace MIVOVEX.Core.Service.Hotkey
{
    public interface IHokeySetting 
    {
        string Name { get; }
        string description { get; }
        HotKeyActionID HotKeyAction { get; }
        HotKeyDownEnum HotKeyEnum1 { get; }
        HotKeyDownEnum HotKeyEnum2 { get; }
        int HotkeyIntValue { get; }
        string HotkeyStrValue { get; set; }
    }
}
