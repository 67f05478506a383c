using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge.Game
{
    /// <summary>
    /// The games the front end knows of, for the tray to tell which are installed.
    /// </summary>
    [Serializable]
    public class MasterGamesList
    {
        public List<IGLOOGameInfo> Games { get; set; }
    }
}
