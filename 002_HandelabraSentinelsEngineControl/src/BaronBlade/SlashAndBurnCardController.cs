/*
 * When played, the villain character card hits heroes twice unless the game reports a card that
 * stops it dealing damage; in that case a message names that card instead.
 */
using System.Collections;

using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class SlashAndBurnCardController : CardController
    {
        public SlashAndBurnCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            // A null result means no card blocks the damage, so the attack branch runs; any other
            // card is the one named in the message below.
            Card canDealDamage = this.GameController.CanDealDamage(CharacterCard);
            if (canDealDamage == null)
            {
                // The lowest-HP hero takes H melee, resolved before the fire hit so that hit sees
                // updated hit points.
                IEnumerator lowestDamage = DealDamageToLowestHP(CharacterCard, 1, (Card c) => c.IsHero, H, DamageType.Melee);
                // The highest-HP hero takes H + 2 fire, two more than the melee hit.
                IEnumerator highestDamage = DealDamageToHighestHP(CharacterCard, 1, (Card c) => c.IsHero, H + 2, DamageType.Fire);

                // Under Unity each step is yielded so the host runs it across frames; otherwise
                // both run to completion synchronously, in the same order, and a single null is
                // yielded.
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(lowestDamage);
                    yield return this.GameController.StartCoroutine(highestDamage);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(lowestDamage);
                    this.GameController.ExhaustCoroutine(highestDamage);
                    yield return null;
                }
            }
            else
            {
                IEnumerator message = this.GameController.SendMessageAction(canDealDamage.Title + " prevented " + CharacterCard.Title + " from dealing damage.", Priority.Medium, GetCardSource(), new Card[] { canDealDamage }, true);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(message);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
            }
            yield break;
        }

    }
}
