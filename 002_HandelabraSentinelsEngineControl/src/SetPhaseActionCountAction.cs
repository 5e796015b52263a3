/*
 * Sets a turn phase's action count either to a fixed amount, which may be null, or to the number
 * of cards matching given criteria. DoActionOnSuccess copies both the criteria and the resolved
 * amount onto the phase; a null amount is logged as preventing the phase's action.
 */
using System;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	/// <summary>
	/// EventController class for the situation of setting a turn phase's action count.
	/// </summary>
	public class SetPhaseActionCountAction : GameAction
	{
		private int? _amount;

		/// <summary>
		/// When criteria are set, each read recounts the matching cards and ignores the stored
		/// amount, so with 3 matching cards the value is 3 even if an amount was stored; only
		/// without criteria can the result be null.
		/// </summary>
		public int? AmountToSet {
			get {
				if (AmountBasedOnCardCriteria != null) {
					return GameController.FindCardsWhere (AmountBasedOnCardCriteria.GetExpression (), true).Count ();
				} else {
					return _amount;
				}
			}
			private set {
				_amount = value;
			}
		}

		/// <summary>
		/// A set of criteria to determine the amount to set the action count to.
		/// Overrides AmountToSet so amount always remains the evaluated count of those criteria.
		/// </summary>
		public CardCriteria AmountBasedOnCardCriteria { get; set; }

		public TurnPhase TurnPhase { get; set; }

		public SetPhaseActionCountAction(GameController gameController, TurnPhase turnPhase, int? amount)
			: base(gameController)
		{
			TurnPhase = turnPhase;
			AmountToSet = amount;
		}

		public SetPhaseActionCountAction(CardSource cardSource, TurnPhase turnPhase, int? amount)
			: this(cardSource.GameController, turnPhase, amount)
		{
			this.CardSource = cardSource;
		}

		/// <summary>
		/// Leaves the stored amount null, because AmountToSet is computed from the criteria
		/// instead.
		/// </summary>
		public SetPhaseActionCountAction(GameController gameController, TurnPhase turnPhase, CardCriteria cardCriteria)
			: base(gameController)
		{
			TurnPhase = turnPhase;
			AmountBasedOnCardCriteria = cardCriteria;
		}

		public SetPhaseActionCountAction(CardSource cardSource, TurnPhase turnPhase, CardCriteria cardCriteria)
			: this(cardSource.GameController, turnPhase, cardCriteria)
		{
			this.CardSource = cardSource;
		}

		protected override IEnumerator DoActionOnSuccess()
		{
			// This is assigned even when null, so an amount-based action clears criteria left on
			// the phase by an earlier one.
			TurnPhase.OverrideBaseCountWithNumberOfMatchingCards = AmountBasedOnCardCriteria;
			TurnPhase.PhaseActionCountRoot = AmountToSet;

			if (!AmountToSet.HasValue)
			{
				Log.Debug(string.Format("{0} prevented the phase action of {1}'s {2} phase.", this.SourceString, this.TurnPhase.TurnTaker.Name, this.TurnPhase.Phase));
			}
			else
			{
				Log.Debug(LogName.ResolvedAction, string.Format("{0} sets the action count of {1} to {2}.", this.SourceString, this.TurnPhase.Phase, this.AmountToSet));
			}

			yield return null;
		}
	}
}
