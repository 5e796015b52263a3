/*
 * A game action that carries one decision: carrying it out, or pretending to, passes the decision
 * to GameController.MakeDecisionEvent. It counts as drawing cards only for draw-card selections
 * and hands the card-effect query to the decision.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public class MakeDecisionAction : GameAction
	{
		public MakeDecisionAction(GameController gameController, IDecision decision) : base(gameController)
		{
			this.Decision = decision;
		}

		/// <summary>
		/// The chained constructor takes the GameController from the card source, then the source
		/// itself is kept as CardSource.
		/// </summary>
		public MakeDecisionAction(CardSource cardSource, IDecision decision) : this(cardSource.GameController, decision)
		{
			this.CardSource = cardSource;
		}

		public IDecision Decision { get; set; }

		public override bool WillDrawCards
		{
			get
			{
				return Decision.SelectionType == SelectionType.DrawCard;
			}
		}

		public override string ToString()
		{
			// A decision with no hero controller is labelled "GameController" in the text.
			string heroName = Decision.HeroTurnTakerController != null ? Decision.HeroTurnTakerController.CharacterCard.Title : "GameController";
			return string.Format("[MakeDecision: Hero={0}, Decision={1}]", heroName, Decision);
		}
		protected override IEnumerator DoActionOnSuccess()
		{
			IEnumerator makeDecisionE = GameController.MakeDecisionEvent(Decision);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(makeDecisionE);
			}
			else
			{
				GameController.ExhaustCoroutine(makeDecisionE);
				yield return null;
			}
		}

		protected override IEnumerator DoPretendAction()
		{
			// Pretend mode runs the same success path, so a pretended decision is still put to the
			// game controller.
			IEnumerator doActionE = DoActionOnSuccess();
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(doActionE);
			}
			else
			{
				GameController.ExhaustCoroutine(doActionE);
				yield return null;
			}
		}

		public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
		{
			// With no decision there is nothing to ask, so null is returned.
			if (Decision != null)
			{
				return Decision.DoesFirstCardAffectSecondCard(first, second);
			}
			return null;
		}
	}
}
