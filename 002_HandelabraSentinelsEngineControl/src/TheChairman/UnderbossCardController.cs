/*
 * Abstract base for underbosses: a subclass sets a card identifier, and each end of the villain
 * turn plays that card from the villain trash, with a status line counting its copies there.
 */
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
    public abstract class UnderbossCardController : ChairmanOperativeCardController
    {
        public UnderbossCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Both the criteria and the title lambda read the identifier lazily, so a subclass may
            // set it after this constructor runs.
            this.SpecialStringMaker.ShowNumberOfCardsAtLocation(this.TurnTaker.Trash, new LinqCardCriteria((Card c) => c.Identifier == CardIdentifierToSearchForAtEndOfTurn, () =>
            {
                 return GameController.FindCardsWhere((Card c) =>  c.Identifier == CardIdentifierToSearchForAtEndOfTurn, true).FirstOrDefault().Title;
            }));
        }

        protected string CardIdentifierToSearchForAtEndOfTurn { get; set; }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.PlayCardFromLocation(this.TurnTaker.Trash, CardIdentifierToSearchForAtEndOfTurn, true, null, false, true), TriggerType.PlayCard);
        }
    }
}
