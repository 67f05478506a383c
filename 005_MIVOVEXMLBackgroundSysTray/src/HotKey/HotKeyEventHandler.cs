using System.Threading.Tasks;

namespace MIVOVEX.ML.BackgroundSysTray.HotKey
{
    /// <summary>
    /// Handles a pressed hotkey; the argument is its HotKeyActionID, the result whether the action
    /// succeeded.
    /// </summary>
    public delegate Task<bool> HotKeyEventHandler(int actionID);
}
