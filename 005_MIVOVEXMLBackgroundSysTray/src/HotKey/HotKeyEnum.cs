/*
 * Wraps a Windows Forms Keys value together with its name; IValue is separate and is not set by
 * the constructor.
 */
using System.Windows.Forms;

namespace MIVOVEX.ML.BackgroundSysTray.HotKey
{
    public class HotKeyEnum
    {
        public HotKeyEnum(Keys keys)
        {
            Value = keys;
        }

        public int IValue { get; set; }
        public Keys Value { get; set; }
        public string StrValue => Value.ToString();
    }
}
