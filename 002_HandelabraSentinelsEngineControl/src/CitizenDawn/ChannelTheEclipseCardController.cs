using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	/// <summary>
	/// Villain card that wounds its own character card every turn and plays the villain deck at the
	/// start of its turn.
	/// </summary>
	public class ChannelTheEclipseCardController : CardController
	{
		public ChannelTheEclipseCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			//At the end of this card's turn, the villain character card deals itself 2 cold damage.
			base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.ReceiveDamageResponse), TriggerType.DealDamage);
			//At the start of this card's turn, play the top card of the villain deck.
			AddStartOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(PlayTheTopCardOfTheVillainDeckResponse), TriggerType.PlayCard);
		}

		/// <summary>
		/// Play does nothing; all of the effects come from the triggers.
		/// </summary>
		public override IEnumerator Play()
		{
			yield return null;
		}

		private IEnumerator ReceiveDamageResponse(PhaseChangeAction phaseChange)
		{
			// The villain character card is both source and target, so modifiers on damage it
			// deals and on damage it takes both apply.
			IEnumerator dealDamageE = this.DealDamage(CharacterCard, CharacterCard, 2, DamageType.Cold);

			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
				yield break;
			}
			base.GameController.ExhaustCoroutine(dealDamageE);
			yield return null;
		}
	}
}
