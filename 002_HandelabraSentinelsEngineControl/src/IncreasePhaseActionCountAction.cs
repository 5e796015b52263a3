/*
 * Raises a turn phase's action count by adding an amount to the phase's accumulated modifiers,
 * leaving its base count untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	/// <summary>
	/// EventController class for the situation of increasing a turn phase's action count.
	/// </summary>
	public class IncreasePhaseActionCountAction : GameAction
	{
		/// <summary>
		/// The public setter lets the amount change after construction, up to the moment
		/// DoActionOnSuccess reads it.
		/// </summary>
		public int AmountToIncrease { get; set; }
		public TurnPhase TurnPhase { get; set; }

		public IncreasePhaseActionCountAction(GameController gameController, global::Handelabra.Sentinels.Engine.Model.TurnPhase turnPhase, int amount)
			: base(gameController)
		{
			TurnPhase = turnPhase;
			AmountToIncrease = amount;
		}

		public IncreasePhaseActionCountAction(CardSource cardSource, TurnPhase turnPhase, int amount)
			: this(cardSource.GameController, turnPhase, amount)
		{
			this.CardSource = cardSource;
		}

		protected override IEnumerator DoActionOnSuccess()
		{
			// This adds to what is already there, so two actions of +1 on the same phase yield a
			// modifier of +2; a negative amount lowers it.
			TurnPhase.PhaseActionCountModifiers = TurnPhase.PhaseActionCountModifiers + AmountToIncrease;

			Log.Debug(LogName.ResolvedAction, string.Format("{0} increased the action count of {1} by {2}.", this.SourceString, this.TurnPhase.Phase, this.AmountToIncrease));

			yield return null;
		}

		public override bool? DoesFirstTurnTakerAffectSecondTurnTaker(Func<TurnTaker, bool> first, Func<TurnTaker, bool> second)
		{
			//Only true if both the source and target criterion match
			if (this.CardSource != null)
				return first(this.CardSource.Card.Owner) && second(this.TurnPhase.TurnTaker);
			// Without a card source, no turn taker counts as affecting another, so the answer is
			// false rather than null.
			return false;
		}
	}
}
