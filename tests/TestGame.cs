using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// Builds and drives a game as the client does (UIGameView): a coroutine runner that steps
    /// every nested routine to its end, a decision handler, and per phase the client's calls.
    /// </summary>
    public static class TestGame
    {
        public static GameController Create(IEnumerable<string> identifiers, int seed = 1, bool isAdvanced = false, IDictionary<string, string> promos = null, System.Func<IDecision, int> choose = null)
        {
            Log.DebugDelegate = message => { };
            Game game = new Game(identifiers, isAdvanced, promos, seed);
            return Controller(game, choose);
        }

        /// <summary>
        /// A controller for the game whose decisions are answered by their first choice; a card
        /// to play is the first one the rules let be played, as a player would pick.
        /// </summary>
        public static GameController Controller(Game game, System.Func<IDecision, int> choose = null)
        {
            GameController gameController = new GameController(game);
            // As Unity does, a routine that yields a started routine waits for it to end:
            // ExhaustCoroutine steps into every routine yielded to it.
            gameController.StartCoroutine = e => e;
            gameController.OnMakeDecisions += d =>
            {
                if (!d.Completed)
                {
                    d.ChooseIndex(choose != null ? choose(d) : FirstPlayableChoice(gameController, d));
                }
                return Nothing();
            };
            return gameController;
        }

        public static int FirstPlayableChoice(GameController gameController, IDecision decision)
        {
            SelectCardDecision selectCard = decision as SelectCardDecision;
            if (selectCard != null && (selectCard.SelectionType == SelectionType.PlayCard || selectCard.SelectionType == SelectionType.PutIntoPlay))
            {
                int index = selectCard.Choices.ToList().FindIndex(c => gameController.CanPlayCard(gameController.FindCardController(c), selectCard.SelectionType == SelectionType.PutIntoPlay) == CanPlayCardResult.CanPlay);
                return System.Math.Max(index, 0);
            }
            return 0;
        }

        public static void Run(GameController gameController, IEnumerator routine)
        {
            gameController.ExhaustCoroutine(routine);
        }

        /// <summary>
        /// Starts the game and plays phase after phase until it is over, or until maxPhases have
        /// run; returns the GameOverAction that ended it, if any.
        /// </summary>
        public static GameOverAction PlayToEnd(GameController gameController, int maxPhases = 3000)
        {
            GameOverAction gameOver = null;
            gameController.OnDidPerformAction += a =>
            {
                if (a is GameOverAction)
                {
                    gameOver = (GameOverAction)a;
                }
                return Nothing();
            };
            Run(gameController, gameController.StartGame());
            Run(gameController, gameController.EnterNextTurnPhase());
            for (int i = 0; i < maxPhases && !gameController.IsGameOver; i++)
            {
                RunTurnPhase(gameController);
            }
            return gameOver;
        }

        /// <summary>
        /// The client's RunTurnPhase: the phase's actions while they are allowed, then the next
        /// phase.
        /// </summary>
        public static void RunTurnPhase(GameController gameController)
        {
            TurnPhase phase = gameController.ActiveTurnPhase;
            TurnTakerController ttc = gameController.ActiveTurnTakerController;
            HeroTurnTakerController hero = ttc.IsHero ? ttc.ToHero() : null;
            for (int guard = 0; guard < 20 && gameController.CanPerformPhaseAction(phase) && !gameController.IsGameOver; guard++)
            {
                if (phase.IsPlayCard)
                {
                    Run(gameController, phase.TurnTaker.IsHero ? gameController.SelectAndPlayCardFromHand(hero) : gameController.PlayTopCard(ttc));
                }
                else if (phase.IsUsePower)
                {
                    Run(gameController, gameController.SelectAndUsePower(hero));
                }
                else if (phase.IsDrawCard)
                {
                    Run(gameController, gameController.DrawCard(hero.HeroTurnTaker));
                }
                else if (phase.IsUseIncapacitatedAbility)
                {
                    Run(gameController, gameController.SelectAndUseIncapacitatedAbility(hero));
                }
            }
            if (!gameController.IsGameOver)
            {
                Run(gameController, gameController.EnterNextTurnPhase());
            }
        }

        public static IEnumerator Nothing()
        {
            yield break;
        }
    }
}
