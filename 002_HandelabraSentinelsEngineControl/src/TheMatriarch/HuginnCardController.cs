using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	/// <summary>
	/// Companion card. At the start of the villain turn it destroys hero Ongoing and Equipment
	/// cards, and at the end of the turn it brings Muninn back from the trash.
	/// </summary>
	public class HuginnCardController : CardController
	{
		public HuginnCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			base.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsCohort, "cohort", true, false), null, null);
		}

		public override void AddTriggers()
		{
			// At the start of the villain turn, destroy 1 hero Ongoing or Equipment card for each Cohort in play.
			base.AddStartOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => this.SelectAndDestroyCards(this.DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment", true, false),
				null,
				false,
				null,
				() => this.FindCardsWhere((Card c) => c.IsInPlay && c.IsCohort).Count<Card>(),
				null), TriggerType.DestroyCard);

			// At the end of the villain turn, play Muninn from the villain trash.
			base.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => this.PlayCardFromLocation(base.TurnTaker.Trash, "Muninn", true, null, false, false), TriggerType.PlayCard, null);
		}
	}
}
