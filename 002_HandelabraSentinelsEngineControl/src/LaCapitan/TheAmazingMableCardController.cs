/*
 * Makes this card immune to melee damage. At the end of its owner's turn the decision maker
 * destroys one hero ongoing or equipment card, and at the start of that turn the top villain card
 * is played.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class TheAmazingMableCardController : CardController
    {
        public TheAmazingMableCardController(Card card, TurnTakerController controller) : base(card, controller) { }


        public override void AddTriggers()
        {
            // Only melee damage aimed at this card is ignored; other damage types still hit it.
            AddImmuneToDamageTrigger((DealDamageAction dd) => dd.Target == Card && dd.DamageType == DamageType.Melee);
            base.AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment")), TriggerType.DestroyCard);
            AddStartOfTurnTrigger(TurnTaker, PlayTheTopCardOfTheVillainDeckWithMessageResponse, TriggerType.PlayCard);
        }
    }
}
