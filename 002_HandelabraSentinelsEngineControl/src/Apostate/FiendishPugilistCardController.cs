/*
 * At the end of its owner's turn, this card deals H - 1 melee damage to the highest-HP hero, for
 * example 3 when H is 4.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class FiendishPugilistCardController : CardController
	{
        public FiendishPugilistCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card card) => card.IsHero,
                TargetType.HighestHP, this.H - 1, DamageType.Melee);
            // The reduction applies to hits on the villain character card, not on this card, and
            // lowers 3 damage to 2.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == CharacterCard, 1);
        }
    }
}
