/*
 * Game action that bundles decisions for several heroes. The players pick which heroes act, and
 * for each chosen hero the first decision belonging to them is run through MakeDecisionAction. The
 * pretend path runs the same sequence.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public class MakeDecisionsAction : GameAction
	{
		public MakeDecisionsAction(GameController gameController, List<IDecision> decisions) : base(gameController)
		{
			this.Decisions = decisions;
		}

		public MakeDecisionsAction(CardSource cardSource, List<IDecision> decisions) : base(cardSource.GameController)
		{
			this.CardSource = cardSource;
			this.Decisions = decisions;
		}

		public List<IDecision> Decisions { get; set; }

		public override bool WillDrawCards
		{
			get
			{
				// True if any queued decision draws cards; an empty list gives false.
				return this.Decisions.Any((IDecision d) => d.SelectionType == SelectionType.DrawCard);
			}
		}

		/// <summary>
		/// Removes every matching decision; this only matters if it runs before DoActionOnSuccess
		/// reads the list.
		/// </summary>
		public void RemoveDecisions(Predicate<IDecision> criteria)
		{
			this.Decisions.RemoveAll(criteria);
		}

		protected override IEnumerator DoActionOnSuccess()
		{
			SelectionType selectionType = SelectionType.MakeDecision;
			// A single shared selection type labels the prompt, and mixed types fall back to
			// MakeDecision: three DrawCard decisions give DrawCard, two different types give
			// MakeDecision, and an empty list also stays MakeDecision.
			if (this.Decisions.Select((IDecision d) => d.SelectionType).Distinct<SelectionType>().Count<SelectionType>() == 1)
			{
				selectionType = (this.Decisions.Select((IDecision d) => d.SelectionType).FirstOrDefault<SelectionType>());
			}
			// Only heroes that own at least one decision are offered, and a hero with several
			// decisions runs only the first one in list order.
			IEnumerator e = base.GameController.SelectTurnTakersAndDoAction(
				new SelectTurnTakersDecision(
					this.GameController,
					null,
					new LinqTurnTakerCriteria((TurnTaker tt) => this.Decisions.Any((IDecision d) => d.HeroTurnTakerController.TurnTaker == tt), "applicable heroes"),
					selectionType,
					null,
					false,
					null,
					true,
					true,
					null,
					null,
					this.CardSource),
				(TurnTaker tt) => base.GameController.MakeDecisionAction(
					(from d in this.Decisions
					 where d.HeroTurnTakerController.TurnTaker == tt
					 select d).First<IDecision>()
					), null, this.CardSource);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(e);
			}
			else
			{
				base.GameController.ExhaustCoroutine(e);
			}
			yield break;
		}

		protected override IEnumerator DoPretendAction()
		{
			IEnumerator doActionE = this.DoActionOnSuccess();
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(doActionE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(doActionE);
			}
			yield break;
		}
	}
}
