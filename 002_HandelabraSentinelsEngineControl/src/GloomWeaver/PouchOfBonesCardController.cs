/*
 * Reduces damage dealt to zombie targets by 1 and, after any zombie card is played, has the
 * decision maker make villain cards gain H HP. The two triggers share no state and respond
 * independently of each other.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    public class PouchOfBonesCardController : CardController
    {
        public PouchOfBonesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            base.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsZombie, 1, null);
            base.AddTrigger<PlayCardAction>((PlayCardAction p) => p.CardToPlay.IsZombie, (PlayCardAction p) => base.GainHP(base.DecisionMaker, (Card card) => card.IsVillain, H, null, false, null, null), new TriggerType[] { TriggerType.GainHP }, TriggerTiming.After, null, false, true, null);
        }
    }
}
