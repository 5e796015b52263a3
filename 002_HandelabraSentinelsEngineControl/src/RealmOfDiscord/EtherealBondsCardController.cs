using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    /// <summary>
    /// Not a distortion, so playing it destroys no distortions.
    /// </summary>
    public class EtherealBondsCardController : CardController
    {
        public EtherealBondsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //at the end of the villain's turn, this card deals the hero target with the highest HP 2 energy damage; that target cannot deal damage until the start of the next turn
            base.AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => DealDamageToHighestHP(Card, 1, (Card c) => c.IsHero, 2, DamageType.Energy,
                false, false, null, 1, TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse), TriggerType.DealDamage);
        }
    }
}
