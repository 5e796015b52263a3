using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
    public class LeakingRoomCardController : CardController
    {
        public LeakingRoomCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // While there is a Leaking Room in play, Heroes cannot play cards.
            CannotPlayCards((TurnTakerController turnTaker) => turnTaker.IsHero,
                c => c.IsHero);

            // Lightning damage is increased by 2.
            AddIncreaseDamageTrigger((DealDamageAction d) => d.DamageType == DamageType.Lightning, 2, false, null);

            // At the start of its turn, destroy Leaking Room.
            base.AddStartOfTurnTrigger(base.TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}
