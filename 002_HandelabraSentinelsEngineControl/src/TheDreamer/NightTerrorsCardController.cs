/*
 * When played, the character card deals psychic damage to non-villain targets. The amount is one
 * more than the number of projection cards in play.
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
	public class NightTerrorsCardController : CardController
	{
		public NightTerrorsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override IEnumerator Play()
        {
            // The card argument is ignored, and the count is taken each time the function is
            // called. Projections under other cards do not count; with 2 projections in play, the
            // damage is 3.
            Func<Card, int?> X = card => FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsProjection).Count() + 1;
            IEnumerator coroutine = DealDamage(CharacterCard, c => !c.IsVillain, X, DamageType.Psychic);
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
