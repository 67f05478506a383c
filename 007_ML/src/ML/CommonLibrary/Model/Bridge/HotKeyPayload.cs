/*
 * Describes hot keys as an action id plus three HotKeyDownEnum keys and an int value and a string
 * value. HotKeyCollectionPayload carries a list of them with an error message. HotKeyTogglePayload
 * carries a single enable switch, and HotKeyResult carries an outcome.
 */
using ML.CommonLibrary.Model.HotKey;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge
{
    public class HotKeyTogglePayload
    {
        public bool Enable { get; set; }
    }

    public class HotKeyCollectionPayload
    {
        public List<HotKeyPayload> HotKeyPayloads { get; set; }
        public string ErrorMessage { get; set; }
    }


    [global::System.Serializable]
    public class HotKeyPayload
    {
        /// <summary>
        /// Leaves every enum at its zero value, the int at 0 and the string null, for code that
        /// fills the properties after creating the object.
        /// </summary>
        public HotKeyPayload() { }

        /// <summary>
        /// Copies every argument but sets nothing for HotKeyStrValue, which stays null until it is
        /// assigned separately.
        /// </summary>
        public HotKeyPayload(HotKeyActionID hotKeyAction, HotKeyDownEnum hotKeyEnum, HotKeyDownEnum hotKeyEnum1, HotKeyDownEnum hotKeyEnum2, int hotkeyIntValue)
        {
            HotKeyAction = hotKeyAction;
            HotKeyEnum = hotKeyEnum;
            HotKeyEnum1 = hotKeyEnum1;
            HotKeyEnum2 = hotKeyEnum2;
            HotKeyIntValue = hotkeyIntValue;
        }

        public HotKeyActionID HotKeyAction { get; set; }
        public HotKeyDownEnum HotKeyEnum { get; set; }
        public HotKeyDownEnum HotKeyEnum1 { get; set; }
        public HotKeyDownEnum HotKeyEnum2 { get; set; }
        public int HotKeyIntValue { get; set; }
        public string HotKeyStrValue { get; set; }
    }

    [global::System.Serializable]
    public sealed class HotKeyResult
    {
        public string Error { get; set; }
        public bool Success { get; set; }
    }
}
