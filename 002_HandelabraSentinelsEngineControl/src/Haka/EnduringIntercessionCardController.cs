/*
 * Makes Haka absorb environment damage aimed at other heroes. The card's power destroys the card
 * itself, which ends the redirect.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class EnduringIntercessionCardController : CardController
    {
        public EnduringIntercessionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Redirects damage to CharacterCard only when the source is an environment card and
            // the target is a hero other than CharacterCard. Environment damage aimed at Haka
            // stays where it is.
            AddRedirectDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target.IsHero && dealDamage.Target != CharacterCard && dealDamage.DamageSource.IsEnvironment, CharacterCard);
        }

        public override IEnumerator Play()
        {
            // Play only yields once, so the card's effect comes entirely from its trigger and its
            // power.
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator destroyE = DestroyCard(this.Card);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
        }
    }
}
