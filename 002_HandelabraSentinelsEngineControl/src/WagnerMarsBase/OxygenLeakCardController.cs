using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.WagnerMarsBase
{
	public class OxygenLeakCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{

		public OxygenLeakCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		/// <summary>
		/// Fire damage of 3 or less drops to 0 while this card is in play. For example, 5 fire
		/// becomes 2.
		/// </summary>
		public override void AddTriggers()
		{
			// Reduce damage delt with {Fire} damage by 3.
			AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageType == DamageType.Fire, 3);

			// At the end of the environment turn, one player may discard 1 card. If they do, destroy this card.
			AddEndOfTurnTrigger(TurnTaker, OnePlayerMayDiscardOneCardToDestroyThisCardResponse, new TriggerType[]
			{
				TriggerType.DiscardCard,
				TriggerType.DestroyCard
			});

			// At the start of the environment turn, this card deals each target X {Toxic} damage, where X is the number of cards in the environment trash.

			AddStartOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
		}

		public override IEnumerator Play()
		{
			//no play action.
			yield return null;
			yield break;
		}

		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			// At the start of the environment turn, this card deals each target X {Toxic} damage, where X is the number of cards in the environment trash.

			Func<Card, int?> X = (Card card) => TurnTaker.Trash.Cards.Count();

			IEnumerator dealDamageE = DealDamage(Card, (Card card) => true, X, DamageType.Toxic);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
			yield break;
		}
	}
}
