/*
 * Destroys equipment cards, then has the owner's character card deal 2 lightning damage to each
 * hero character target, once per destroyed equipment card that hero owned. The play stops with a
 * message when the character card is out of play or nothing was destroyed. Targets are chosen one
 * at a time, and each takes all its hits before the next choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class TechnologicalSingularityCardController : CardController
    {
        public TechnologicalSingularityCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            /// The equipment cards that are destroyed.
            var destroyedCards = new List<Card>();
            // DestroyCards fills destroyedCards as its results list. The count check and the
            // per-hero tally below both read it, so it must finish before either runs.
            IEnumerator action = DestroyCards(this.DecisionMaker, (Card card) => card.IsEquipment, false, destroyedCards);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(action);
            } else
            {
                base.GameController.ExhaustCoroutine(action);
                yield return null;
            }

            /// Make sure Omnitron is in play.
            if (!CharacterCard.IsInPlayAndNotUnderCard)
            {
                // This check runs only after the destruction, so equipment is still destroyed when
                // the character card is gone; only the damage is skipped.
                var message = this.GameController.SendMessageAction("Omnitron is not in play, so " + Card.Title + " did not deal damage.", Priority.Medium, this.GetCardSource());

                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                } else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug("Omnitron is not in play, so no damage was dealt.");
                yield break;
            }

            /// Exit early if there was nothing to do this effect on.
            if (destroyedCards.Count() == 0)
            {
                var message = this.GameController.SendMessageAction("There were no equipment cards destroyed, so " + Card.Title + " did not deal damage.", Priority.Medium, this.GetCardSource());

                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                } else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug("There were no equipment cards destroyed, so no damage was dealt.");
                yield break;
            }

            /// The number of attacks against each character card.
            var cardAttacks = new Dictionary<Card, int>();
            // Only hero character cards that are targets and in play are considered. A hero whose
            // character is out of play takes no damage even if its equipment was destroyed.
            var heroCharacterCards = this.GameController.FindCardsWhere(c => c.IsHero && c.IsCharacter && c.IsTarget && c.IsInPlay);
            foreach (var card in heroCharacterCards)
            {
                // Counts are made by Owner. For example, two destroyed cards owned by hero A and
                // one owned by B give A 2 and B 1. A hero with none gets no entry.
                int count = destroyedCards.Count((Card c) => c.Owner == card.Owner);
                if (count > 0)
                {
                    cardAttacks[card] = count;
                }
            }

            /// Once a selection is made automatically, the remaining targets are taken without further decisions.
            var stillCaring = true;
            // A null result is treated as nothing stopping the damage. Any other result sends the
            // low-priority message in the else branch instead.
            if (this.GameController.CanDealDamage(this.CharacterCard) == null)
            {
                // Play state, game over and damage ability are rechecked before every target,
                // after the previous target's damage has resolved.
                while (cardAttacks.Count() > 0 && CharacterCard.IsInPlayAndNotUnderCard && !this.GameController.IsGameOver && this.GameController.CanDealDamage(this.CharacterCard) == null)
                {
                    Func<Card, int?> amount = target => target == null ? null : (int?)2;
                    Func<Card, int?> numberOfTimes = target => target == null ? null : (int?)cardAttacks[target];

                    Card selectedCard = null;
                    if (stillCaring)
                    {
                        var storedResults = new List<SelectTargetDecision>();
                        IEnumerator select = this.GameController.SelectTargetAndStoreResults(this.DecisionMaker, cardAttacks.Keys, storedResults, false, true, null, this.CharacterCard, amount, DamageType.Lightning, false, numberOfTimes, null, null, null, null, this.GetCardSource());
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(select);
                        } else
                        {
                            base.GameController.ExhaustCoroutine(select);
                            yield return null;
                        }

                        // Only a completed decision is used. If none completed, selectedCard stays
                        // null and nothing is removed on this pass.
                        SelectTargetDecision decision = storedResults.FirstOrDefault((SelectTargetDecision d) => d.Completed);
                        if (decision != null)
                        {
                            selectedCard = decision.SelectedCard;
                            stillCaring = !decision.AutoDecided;
                        }
                    } else
                    {
                        selectedCard = cardAttacks.Keys.FirstOrDefault();
                    }

                    if (selectedCard != null)
                    {
                        // The count is read before the loop, so a count of 2 means two separate
                        // hits of 2 lightning on the selected card.
                        int attacks = cardAttacks[selectedCard];
                        for (int i = 0; i < attacks; i++)
                        {
                            // This is rechecked before each hit, so if the character card leaves
                            // play partway through, the remaining hits are skipped.
                            if (CharacterCard.IsInPlayAndNotUnderCard)
                            {
                                IEnumerator damage = DealDamage(CharacterCard, selectedCard, 2, DamageType.Lightning, false, false);
                                if (base.UseUnityCoroutines)
                                {
                                    yield return base.GameController.StartCoroutine(damage);
                                } else
                                {
                                    base.GameController.ExhaustCoroutine(damage);
                                    yield return null;
                                }
                            }
                        }
                        // The entry is removed even after skipped hits. The next pass then offers
                        // only the remaining targets, and the loop ends once all have been
                        // handled.
                        cardAttacks.Remove(selectedCard);
                    }
                }
            } else
            {
            	var message = this.GameController.SendMessageAction("Omnitron cannot deal damage.", Priority.Low, this.GetCardSource());
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                } else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
            }
        }
    }
}
