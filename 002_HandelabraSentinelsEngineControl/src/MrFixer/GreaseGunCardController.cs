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
	/// <summary>
	/// Drawback card. Its restrictions last until it destroys itself at the start of its owner's
	/// next turn.
	/// </summary>
	public class GreaseGunCardController : CardController
    {
        public GreaseGunCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        { }

        /// <summary>
        /// No effect on play; the restrictions come from the triggers.
        /// </summary>
        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // Mr. Fixer cannot deal damage to non-hero targets.
            base.AddImmuneToDamageTrigger((DealDamageAction dd) => dd.DamageSource == base.CharacterCard && !dd.Target.IsHero);

            // Mr. Fixer cannot use powers.
            base.CannotUsePowers((TurnTakerController ttc) => ttc != null && ttc == this.TurnTakerController);

            // Mr. Fixer cannot draw cards.
            base.CannotDrawCards((TurnTakerController httc) => httc != null && httc == this.HeroTurnTakerController);
            
            // At the start of Mr. Fixer's next turn, destroy this card.
            base.AddStartOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DestroyThisCardResponse), TriggerType.DestroyCard);
        }
    }
}
