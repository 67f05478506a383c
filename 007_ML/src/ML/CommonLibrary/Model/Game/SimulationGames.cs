/*
 * Title entry with a server string and an Enabled value held as a string, not a bool.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class SimulationGames
    {
        public int TitleId { get; set; }
        public string Server { get; set; }

        public string Enabled { get; set; }
    }
}
