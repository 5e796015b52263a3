using System.Collections.Generic;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// Builds a game and its controller as the client does, with a coroutine runner that steps
    /// every nested routine to its end.
    /// </summary>
    public static class TestGame
    {
        public static GameController Create(IEnumerable<string> identifiers, int seed = 1, bool isAdvanced = false, IDictionary<string, string> promos = null)
        {
            Log.Silent = true;
            Game game = new Game(identifiers, isAdvanced, promos, seed);
            return Controller(game);
        }

        public static GameController Controller(Game game)
        {
            GameController gameController = new GameController(game);
            gameController.StartCoroutine = e => { gameController.ExhaustCoroutine(e); return null; };
            return gameController;
        }

        public static void Run(GameController gameController, System.Collections.IEnumerator routine)
        {
            gameController.ExhaustCoroutine(routine);
        }
    }
}
