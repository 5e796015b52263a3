/*
 * Lets a hero player pick an active hero whose trash is shuffled back into their deck, then heals
 * this card's character by half the number of cards that trash held, rounded down, and ends the
 * current turn. The trash is counted before the shuffle, because that count sets the healing. When
 * any trigger would respond to the healing, it is split into one-point gains. If no hero is
 * selected, nothing happens, and the turn does not end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
    public class MistFueledRecoveryCardController : CardController
    {
        public MistFueledRecoveryCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The card's status text shows the trash size of each hero whose character card is not
            // flipped.
            base.SpecialStringMaker.ShowNumberOfCardsAtLocations(() => base.GameController.FindHeroTurnTakerControllers().Where(httc => !httc.CharacterCard.IsFlipped).Select(httc => httc.TurnTaker.Trash));
        }

        public override IEnumerator Play()
        {
            List<SelectTurnTakerDecision> storedResults = new List<SelectTurnTakerDecision>();
            // Only heroes that are not incapacitated and not out of the game can be chosen. The
            // choice cannot be skipped or made automatically.
            IEnumerator coroutine = base.SelectTurnTaker(base.HeroTurnTakerController, SelectionType.ShuffleTrashIntoDeck, storedResults, optional: false, allowAutoDecide: false, (TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame);
            // Each step uses the same pattern: under Unity the step runs as a coroutine, and
            // otherwise it is run to completion at once.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // With no selection, nothing below runs, including the turn end.
            if (DidSelectTurnTaker(storedResults))
            {
                TurnTaker hero = storedResults.First().SelectedTurnTaker;
                // The count must be taken here, because the shuffle empties the trash.
                int numCardsInTrash = hero.Trash.Cards.Count();
                coroutine = ShuffleTrashIntoDeck(hero);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                if (numCardsInTrash > 0)
                {
                    // Integer division rounds down, so 5 cards give 2 HP and 1 card gives 0.
                    int amount = numCardsInTrash / 2;
                    // If no trigger reacts to the full gain, the HP is gained in one action.
                    // Otherwise it is gained one point at a time.
                    if (!GameController.DoAnyTriggersRespondToAction(new GainHPAction(GetCardSource(), base.CharacterCard, amount)))
                    {
                        coroutine = GainHP(base.CharacterCard, amount);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                    }
                    else
                    {
                        // Each pass spends two cards. For 5 cards the count goes 5, 3, 1, which
                        // gives two 1-HP gains and matches 5 / 2.
                        while (numCardsInTrash > 1)
                        {
                            coroutine = GainHP(base.CharacterCard, 1);
                            if (base.UseUnityCoroutines)
                            {
                                yield return base.GameController.StartCoroutine(coroutine);
                            }
                            else
                            {
                                base.GameController.ExhaustCoroutine(coroutine);
                                yield return null;
                            }
                            numCardsInTrash -= 2;
                        }
                    }
                }
                else
                {
                    // This branch runs only when the trash held no cards.
                    string extra = ((numCardsInTrash == 1) ? "only " : string.Empty);

                    coroutine = SendMessage(TurnTaker.Name + " regains no HP as " + hero.Name + "'s trash " + extra + "contained " + numCardsInTrash.ToString_NumberOrNo() + " " + numCardsInTrash.ToString_CardOrCards() + ".", Priority.High, null, true);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                }
                // The turn of this card's own turn taker ends after the healing or the message.
                coroutine = ImmediatelyEndTurn(this.TurnTakerController);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                    yield break;
                }
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
