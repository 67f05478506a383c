/*
 * One detection action for a title, with an action ID, argument string, priority, and the game's
 * name.
 */
namespace ML.CommonLibrary.Model.Game
{
    public class GameDetectionActions
    {
        public int Id { get; set; }
        public int ActionId { get; set; }
        public int TitleId { get; set; }
        public string Arguments { get; set; }
        public int Priority { get; set; }
        public string Game { get; set; }
    }
}
