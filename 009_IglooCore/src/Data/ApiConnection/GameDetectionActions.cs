/*
 * One detection action for a game from the API: ids, an argument string and a priority.
 */
namespace Igloo.Core.Data.ApiConnection
{
    public class GameDetectionActions
    {
        public int Id { get; set; }
        public int ActionId { get; set; }
        public string Arguments { get; set; }
        public int Priority { get; set; }
    }
}
