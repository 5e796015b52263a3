/*
 * Base for mode cards: playing one destroys every other mode card in play and grants an extra
 * action in a phase the subclass chooses; at the start of the owner's turn they may destroy it.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
	public class ModeCardController : CardController
	{
		/// <summary>
		/// Set by each subclass constructor and read by both AddTriggers and Play; if left unset it
		/// holds the enum's default value.
		/// </summary>
		protected Phase PhaseToIncrease;

		public ModeCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
            this.AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p2) => this.YouMayDestroyThisCardResponse(p2), TriggerType.DestroyCard);

			// This hero may take an additional action in the increased phase.
			this.AddAdditionalPhaseActionTrigger(this.TurnTaker, this.PhaseToIncrease, 1);
		}

		public override IEnumerator Play()
		{
			// The card != this.Card test keeps the newly played mode from destroying itself.
			IEnumerator destroy = this.DestroyCards(this.DecisionMaker, ((Card card) => card.IsMode && card != this.Card));

			IEnumerator increase = this.AddAdditionalPhaseActionPlay(this.PhaseToIncrease, 1);

			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(destroy);

				yield return this.GameController.StartCoroutine(increase);
			}
			else
			{
				this.GameController.ExhaustCoroutine(destroy);

				this.GameController.ExhaustCoroutine(increase);
			}

			yield break;
		}
	}
}
