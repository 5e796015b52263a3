using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    /// <summary>
    /// Protects other heroes by making them immune to incoming damage, then has this hero take 3
    /// melee damage when the card is played.
    /// </summary>
    public class HeroicInterceptionCardController : CardController
    {
        //==============================================================
        // If that hero is the not the target of damage, prevent that
        // damage, then that hero deals themselves 3 melee damage.
        // At the start of the next environment turn, destroy this card.
        //==============================================================

        public HeroicInterceptionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // If that hero is the not the target of damage, prevent that damage,
            this.AddImmuneToDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target.IsHero && (dealDamage.Target != this.CharacterCard));

            // At the start of the environment turn
            this.AddStartOfTurnTrigger((TurnTaker tt) => tt.IsEnvironment, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            // then that hero deals themselves 3 melee damage.
            var dealDamageE = DealDamage(this.CharacterCard, this.CharacterCard, 3, DamageType.Melee);
            // Under Unity the coroutine is stepped by the host; otherwise it is run to completion
            // before continuing.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
            }
            yield break;
        }
    }
}
