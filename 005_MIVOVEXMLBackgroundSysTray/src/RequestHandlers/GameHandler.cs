using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MIVOVEX.ML.BackgroundSysTray.Game;
using ML.CommonLibrary.Model.Bridge.Game;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Answers which games of the front end's master list are installed, from the game
    /// optimiser's detection.
    /// </summary>
    public class GameHandler
    {
        public async Task<List<IGLOOGameInfo>> GetInstalledGameInfos(MasterGamesList masterGames)
        {
            var detection = await new AGSIGLOOService().GetIGLOOGameInfosAsync(null);
            var detectedGames = detection.DetectedGameLists ?? new List<IGLOOGameInfo>();
            return detectedGames.Where(game => game.Detected && masterGames.Games.Any(master => master.TitleId == game.TitleId)).ToList();
        }
    }
}
