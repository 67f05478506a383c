using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ML.CommonLibrary.Model.HotKey
{
    public static class HotKeyActionConst
    {
        /// <summary>
        /// Actions the hot key list shows indented under their group: the four rotations.
        /// </summary>
        public static readonly ReadOnlyCollection<HotKeyActionID> IndentedKeys = new List<HotKeyActionID>()
        {
            HotKeyActionID.Rotate0,
            HotKeyActionID.Rotate90,
            HotKeyActionID.Rotate180,
            HotKeyActionID.Rotate270
        }.AsReadOnly();
    }
}
