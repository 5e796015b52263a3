using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
	/// <summary>
	/// Environment card that adds 1 to all damage and all HP gain and forces discards each turn.
	/// </summary>
	public class PhosphorescentChamberCardController : CardController
	{
		public PhosphorescentChamberCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			//All damage is increased by 1.
			AddIncreaseDamageTrigger((DealDamageAction c) => true, 1, false);

			//All HP gain is increased by 1.
			this.AddTrigger<GainHPAction>((GainHPAction a) => true, new Func<GainHPAction, IEnumerator>(this.GainHPResponse), TriggerType.IncreaseHPGain, TriggerTiming.Before);

			//At the end of the environment turn, each player discards 1 card.
			base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.EndOfTurnResponse), TriggerType.DiscardCard, null);

			//At the start of the environment turn, each player may discard 1 card to destroy this card.
			AddStartOfTurnTrigger(TurnTaker, EachPlayerMayDiscardOneCardToDestroyThisCardResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
		}

		/// <summary>
		/// Play does nothing; the card works only through triggers.
		/// </summary>
		public override IEnumerator Play()
		{
			yield return null;
		}

		private IEnumerator EndOfTurnResponse(PhaseChangeAction phaseChange)
		{
			IEnumerator discardE = EachPlayerDiscardsCards(1, 1);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(discardE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(discardE);
				yield return null;
			}
			yield break;
		}

		private IEnumerator GainHPResponse(GainHPAction gainHP)
        {
			IEnumerator e = IncreaseHPGain(gainHP, 1);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(e);
			}
			else
			{
				base.GameController.ExhaustCoroutine(e);
				yield return null;
			}
			yield break;
		}
	}
}
