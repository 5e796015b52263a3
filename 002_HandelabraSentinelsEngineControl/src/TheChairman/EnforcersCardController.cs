/*
 * Runs an end-of-turn effect for this card's turn taker that targets the hero target with the
 * lowest HP. The owner of that target may discard a card, and if no card ends up discarded, the
 * target takes H melee damage from this card. Each engine step is either started as a Unity
 * coroutine or run to completion at once, so the card works in both hosting modes.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
    using System;
    using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Handelabra.Sentinels.Engine.Model;

    public class EnforcersCardController: CardController
    {
        public EnforcersCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // Only the owning turn taker's end of turn fires the response; the listed trigger
            // types describe the effect to the engine and do not limit what the response does.
            this.AddEndOfTurnTrigger(TurnTaker, DiscardOrDamageResponse, new[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }

        private IEnumerator DiscardOrDamageResponse(PhaseChangeAction phaseChange)
        {
            List<Card> storedResults = new List<Card>();
            // Asks for one target matching IsHero; the engine fills storedResults, which stays
            // empty when no hero target exists.
            IEnumerator findCard = FindTargetWithLowestHitPoints(1, (Card c) => c.IsHero, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(findCard);
            }
            else
            {
                // Outside Unity the sub-coroutine is drained synchronously, and the extra yield
                // keeps this iterator producing a step.
                GameController.ExhaustCoroutine(findCard);
                yield return null;
            }

            if (storedResults.Count() > 0)
            {
                Card lowest = storedResults.First();
                TurnTaker owner = lowest.Owner;
                // A chosen target whose owner is not a hero turn taker gets neither the discard
                // nor the damage.
                if (owner.IsHero)
                {
                    if (owner.ToHero().HasCardsInHand)
                    {
                        List<SelectCardDecision> storedDiscard = new List<SelectCardDecision>();
                        // The true argument makes the discard optional, so the player may decline;
                        // the decision is recorded in storedDiscard.
                        IEnumerator discard = SelectAndDiscardCard(GameController.FindHeroTurnTakerController(owner.ToHero()), true, storedResults: storedDiscard);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(discard);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(discard);
                            yield return null;
                        }
                        // Damage follows when no recorded decision both completed and picked a
                        // card, which covers declining as well as a discard that selected nothing.
                        if (!storedDiscard.Any((SelectCardDecision d) => d.Completed && d.SelectedCard != null))
                        {
                            IEnumerator damage = DealDamage(Card, lowest, H, DamageType.Melee);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(damage);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(damage);
                                yield return null;
                            }
                        }
                    }
                    else
                    {
                        // With an empty hand there is nothing to decline, so the message is shown
                        // and the damage is dealt straight away.
                        IEnumerator message = SendMessage(owner.Name + " has no cards in their hand to discard.", Priority.High, showCardSource: true);
                        IEnumerator damage = DealDamage(Card, lowest, H, DamageType.Melee);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(message);
                            yield return GameController.StartCoroutine(damage);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(message);
                            GameController.ExhaustCoroutine(damage);
                            yield return null;
                        }
                    }
                }
            }
        }
    }
}
