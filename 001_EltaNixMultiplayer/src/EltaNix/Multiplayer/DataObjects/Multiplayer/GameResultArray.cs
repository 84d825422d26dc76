/*
 * Wraps game results so that CreateGameResultsObject serializes them under a "results" property.
 */
namespace EltaNix.Multiplayer.DataObjects.Multiplayer
{
    public class GameResultArray
    {
        public GameResult[] Results { get; set; }
    }
}
