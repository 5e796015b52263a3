/*
 * At the end of its turn taker's turn, every player discards a card. This card then deals H - 1
 * toxic damage to the character card of each active hero that has no cards left in hand. Running
 * the discard first means a hero who discarded their last card is also hit.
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
	public class ToothFairyCardController : CardController
	{
		public ToothFairyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}
        
        public override void AddTriggers()
        {
            // One trigger is declared with both the discard and the damage types, because its
            // response does both.
            AddEndOfTurnTrigger(TurnTaker, DiscardAndDamageResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DealDamage });
        }

        private IEnumerator DiscardAndDamageResponse(PhaseChangeAction a)
        {
            IEnumerator coroutine = EachPlayerDiscardsCards(1, 1);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // LINQ query syntax defers execution, so the check for an empty hand runs when
            // Contains is called during the damage, after the discards. A hero holding one card
            // discards it, then matches here.
            var heroesWithoutCardsInHand = from httc in FindActiveHeroTurnTakerControllers() where !httc.HasCardsInHand select httc.CharacterCard;
            // This card, not the character card, is the damage source, so effects that raise
            // damage from the character card do not apply to it.
            coroutine = DealDamage(Card, (Card c) => heroesWithoutCardsInHand.Contains(c), H - 1, DamageType.Toxic);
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
