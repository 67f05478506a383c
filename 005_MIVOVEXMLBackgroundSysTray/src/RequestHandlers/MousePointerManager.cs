using System.Drawing;
using System.Windows.Forms;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Remembers the mouse pointer's position when created, so it can be put back after a
    /// display change has moved it.
    /// </summary>
    public class MousePointerManager
    {
        private readonly Point _cursorPosition;

        public MousePointerManager()
        {
            _cursorPosition = Cursor.Position;
        }

        public void RestoreCursorPosition()
        {
            Cursor.Position = _cursorPosition;
        }
    }
}
