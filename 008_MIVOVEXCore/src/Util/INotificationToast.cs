/*
 * Declares two ways to show a Windows notification message: a normal one and a forced one.
 */
namespace MIVOVEX.Core.Util
{
    public interface INotificationToast
    {
        void ShowWinNotification(string message);

        void ForceWinNotification(string message);
    }
}
