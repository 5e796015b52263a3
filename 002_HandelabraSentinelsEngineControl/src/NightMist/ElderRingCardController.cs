/*
 * Gives this card a passive bonus and a one-shot power. Through its trigger, damage from the
 * owner's character card rises by 1, and its power draws a card and then destroys this card.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
	public class ElderRingCardController : CardController
	{
		public ElderRingCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		//	{Nightmist} deals 1 extra damage.
		public override void AddTriggers()
		{
			// Matches only damage whose source is this controller's CharacterCard, so a 2-damage
			// hit becomes 3.
			AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard, 1);
		}


		//	Draw 1 card
		//	Destroy this card.
		public override IEnumerator UsePower(int index = 0)
		{
			IEnumerator coroutine = this.DrawCard(HeroTurnTaker);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			} else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			coroutine = this.DestroyCard(this.Card);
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
