/*
 * Raises damage taken and damage dealt by the hero's character card by 2 each, then removes itself
 * when its owner's next turn starts; playing it does nothing else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class BloodyKnucklesCardController : CardController
    {
        public BloodyKnucklesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        { }

        public override IEnumerator Play()
        {
            // Play has no effect of its own; the card's whole effect comes from the triggers
            // registered in AddTriggers.
            yield return null;
        }

        public override void AddTriggers()
        {
            // Two separate +2 triggers, one where the character card is the target and one where
            // it is the source; a 3-damage hit either way becomes 5.
            base.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.Target == base.CharacterCard, new int?(2), false, null);
            base.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == base.CharacterCard, new int?(2), false, null);
            // Destroying the card at its owner's turn start limits both bonuses to the span from
            // play until then.
            base.AddStartOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DestroyThisCardResponse), TriggerType.DestroyCard);
        }
    }
}
