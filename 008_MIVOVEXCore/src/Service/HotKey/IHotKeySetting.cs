/*
 * Describes one hotkey binding: a name, a description, an action, two key enums, and the key value
 * as both a string and an int. Only HotKeyStrValue can be set.
 */
using ML.CommonLibrary.Model.HotKey;

namespace MIVOVEX.Core.Service.HotKey
{
    public interface IHotKeySetting
    {
        string Name { get; }

        string description { get; }

        string HotKeyStrValue { get; set; }

        HotKeyActionID HotKeyAction { get; }

        HotKeyDownEnum HotKeyEnum1 { get; }

        HotKeyDownEnum HotKeyEnum2 { get; }

        int HotKeyIntValue { get; }
    }
}
