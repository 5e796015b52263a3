/*
 * Defines a treasure whose power has the holding hero's character card deal 2 infernal damage to a
 * target chosen through the engine. Moving the card into a hero's play area and routing the power
 * come from TreasureCardController.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public class RodOfAnubisCardController : TreasureCardController
    {
        public RodOfAnubisCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddTriggers();
        }

        protected override IEnumerator TreasurePower(Card heroCharacterCard)
        {
            // The damage source is the hero character card passed in by UsePower, not the treasure
            // itself.
            IEnumerator e = SelectTargetAndDealDamage(heroCharacterCard, 2, DamageType.Infernal);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }
    }
}
