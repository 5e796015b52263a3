/*
 * At the start of each of its owner's turns, GainHPResponse heals every card matching IsCitizen by
 * 1 HP. The trigger added in AddTriggers is the card's whole effect, since Play only yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class LuminousLeadershipCardController : CardController
	{
		public LuminousLeadershipCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			AddStartOfTurnTrigger(TurnTaker, GainHPResponse, TriggerType.GainHP);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}

		private IEnumerator GainHPResponse(PhaseChangeAction phaseChange)
		{
			// DecisionMaker is passed as the controller that makes any choice the heal needs.
			IEnumerator gainHPE = this.GainHP(DecisionMaker, (Card card) => card.IsCitizen, 1, null, false, null, null);
			if (UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(gainHPE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(gainHPE);
				yield return null;
			}
			yield break;
		}
	}
}
