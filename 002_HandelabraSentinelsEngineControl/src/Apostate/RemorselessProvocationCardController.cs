/*
 * When played, the villain character deals H - 1 infernal damage to the single highest-HP hero,
 * and then the top card of the villain deck is played.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class RemorselessProvocationCardController : CardController
	{
        public RemorselessProvocationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override System.Collections.IEnumerator Play()
        {
            // The first count of 1 picks one highest-HP hero target. With H of 5 that hero takes 4
            // infernal damage.
            IEnumerator highestDamage = DealDamageToHighestHP(this.CharacterCard, 1, (Card c) => c.IsHero, this.H - 1, DamageType.Infernal, false, false, null, 1, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(highestDamage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(highestDamage);
                yield return null;
            }
            // The top card is played only after the damage has fully resolved, and it is drawn
            // from this turn taker's deck, with 1 as the count.
            IEnumerator playTopCard = PlayTopCardOfDeck(this.TurnTakerController, false, 1, false, null, null, null, false, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playTopCard);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playTopCard);
                yield return null;
            }
        }
    }
}
