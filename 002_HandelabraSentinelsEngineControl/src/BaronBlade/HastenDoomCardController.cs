using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class HastenDoomCardController : CardController
    {
        //==============================================================
        // {BaronBlade} deals each hero 2 toxic damage.
        // Play the top card of the environment deck.
        //==============================================================

        public HastenDoomCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Damage runs to completion before the environment card is played, so the newly played
        /// card cannot change this damage.
        /// </summary>
        public override IEnumerator Play()
        {
            // {BaronBlade} deals each hero 2 toxic damage.
            var damage = DealDamage(this.CharacterCard, (Card c) => c.IsHero, 2, DamageType.Toxic);

            // Play the top card of the environment deck.
            var play = PlayTopCardOfDeck(base.GameController.FindEnvironmentTurnTakerController());
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
                yield return base.GameController.StartCoroutine(play);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                base.GameController.ExhaustCoroutine(play);
            }
            yield break;
        }
    }
}
