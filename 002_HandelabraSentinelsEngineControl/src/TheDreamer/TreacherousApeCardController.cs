/*
 * At the start of each active hero's turn, this card deals 2 energy damage to that hero's
 * character card. When this card is destroyed, DecisionMaker destroys one equipment card.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class TreacherousApeCardController : CardController
	{
		public TreacherousApeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}
        
        public override void AddTriggers()
        {
            // The trigger needs a hero turn taker that is neither incapacitated nor out of the
            // game, and a phase change into a start phase. The damage goes to that turn taker's
            // own character card.
            AddTrigger((PhaseChangeAction p) => p.ToPhase.TurnTaker.IsHero && !p.ToPhase.TurnTaker.ToHero().IsIncapacitatedOrOutOfGame && p.ToPhase.IsStart, (PhaseChangeAction p) => DealDamage(Card, p.ToPhase.TurnTaker.CharacterCard, 2, DamageType.Energy), TriggerType.DealDamage, TriggerTiming.After);
            AddAfterDestroyedAction(() => SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria(c => c.IsEquipment, "equipment", true, false)));
        }
	}
}
