/*
 * When played, this card finds the hero with the most cards in play and stops that turn taker from
 * playing cards until the start of this turn taker's next turn.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class ProjectedParalysisCardController : CardController
	{
		public ProjectedParalysisCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override IEnumerator Play()
        {
            // FindHeroWithMostCardsInPlay fills this list, so it can only be read after that
            // coroutine has fully run.
            List<TurnTaker> storedResults = new List<TurnTaker>();
            IEnumerator coroutine = FindHeroWithMostCardsInPlay(storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // If no hero was found, the list is empty and no effect is added.
            if (storedResults.Count() > 0)
			{
				// Only the first entry is used; any further entries in the list get no effect.
				TurnTaker mostCards = storedResults.First();
				CannotPlayCardsStatusEffect noPlayEffect = new CannotPlayCardsStatusEffect();
				// The restriction applies only to this one turn taker, not to every hero.
				noPlayEffect.TurnTakerCriteria.IsSpecificTurnTaker = mostCards;
				// The effect lasts until the start of this card's turn taker's next turn, not that
				// hero's turn.
				noPlayEffect.UntilStartOfNextTurn(TurnTaker);
				coroutine = AddStatusEffect(noPlayEffect);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }
	}
}
