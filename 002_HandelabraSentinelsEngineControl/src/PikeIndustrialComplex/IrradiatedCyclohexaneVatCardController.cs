/*
 * Card whose effect rewrites all damage while it is in play: every DealDamageAction becomes toxic
 * and is raised by 1, and playing it does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.PikeIndustrialComplex
{
    public class IrradiatedCyclohexaneVatCardController : CardController
    {
        public IrradiatedCyclohexaneVatCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// Both predicates accept every DealDamageAction, so damage between any source and any
        /// target is affected, whichever card dealt it.
        /// </summary>
        public override void AddTriggers()
        {
            // change damage from any to toxic
            base.AddChangeDamageTypeTrigger((DealDamageAction dd) => true, DamageType.Toxic);

            // increase all damage by 1
            base.AddIncreaseDamageTrigger((DealDamageAction dd) => true, 1);
        }
    }
}
