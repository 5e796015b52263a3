/*
 * At the end of its owner's turn, PlayTopCardResponse announces and plays the top villain card. It
 * then walks the hero controllers in the order FindHeroTurnTakerControllers returns them, and each
 * eligible hero plays the top card of their own deck, repeating while the played card is limited
 * and stays in play. At the start of the owner's next turn, DestroyThisCardResponse removes the
 * card. Each step posts a player-facing message through SendMessageAction and writes the same text
 * to the MegaComputer debug log.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
    public class AtlanteanFontOfPowerCardController : CardController
    {
        public AtlanteanFontOfPowerCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // At the end of its turn: the villain plays the top card of their deck, and all Heroes that can play a card do so.
            base.AddEndOfTurnTrigger(TurnTaker, PlayTopCardResponse, TriggerType.PlayCard);

            // At the start of its turn: Destroy this card.
            base.AddStartOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator PlayTopCardResponse(PhaseChangeAction phaseChange)
        {
            // This is a constant true, so comparing the limited flag against it below makes
            // needToPlay equal to that flag.
            bool hasBeenSet = true;

            // The announcement comes before the action. Every coroutine in this method is either
            // yielded to Unity or run to the end with ExhaustCoroutine, which keeps the same
            // ordering in both modes.
            IEnumerator message = this.GameController.SendMessageAction("Atlantean Font of Power plays the top card of the Villain deck.", Priority.Medium, this.GetCardSource());
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(message);
            }
            else
            {
                this.GameController.ExhaustCoroutine(message);
                yield return null;
            }
            Log.Debug(LogName.MegaComputer, "Atlantean Font of Power plays the top card of the Villain deck.");
            
            // The villain play completes before any hero plays, so a card it brings out is already
            // in play when the heroes flip theirs.
            IEnumerator playVillain = this.PlayTheTopCardOfTheVillainDeckResponse(phaseChange);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(playVillain);
            }
            else
            {
                this.GameController.ExhaustCoroutine(playVillain);
                yield return null;
            }

            // For each Hero
            foreach (HeroTurnTakerController hero in this.GameController.FindHeroTurnTakerControllers())
            {
                // That is not incapacitated
                if (!hero.HeroTurnTaker.IsIncapacitatedOrOutOfGame)
                {
                    //If they can play cards
                    if (hero.CanPlayCards)
                    {
                        // Keep playing while the played card is limited and in play
                        bool needToPlay = false;
                        do
                        {
                            // They play the top card of their deck
                            message = this.GameController.SendMessageAction("Atlantean Font of Power plays the top card of " + hero.Name + "'s deck.", Priority.Medium, this.GetCardSource());
                            if (base.UseUnityCoroutines)
                            {
                                yield return this.GameController.StartCoroutine(message);
                            }
                            else
                            {
                                this.GameController.ExhaustCoroutine(message);
                                yield return null;
                            }
                            Log.Debug(LogName.MegaComputer, "Atlantean Font of Power plays the top card of " + hero.Name + "'s deck.");

                            // Fresh lists are made on each pass, so First() below reads the flag
                            // reported for this pass's card and never one from an earlier card.
                            List<Card> playedCards = new List<Card>();
                            List<bool> isLimitedAndInPlay = new List<bool>();
                            // Plays one card without putting it into play, collecting the played
                            // card and whether it is limited and remained in play, with TurnTaker
                            // as the revealing turn taker.
                            IEnumerator playHeroCard = this.PlayTopCardOfDeck(hero, false, 1, false, playedCards, isLimitedAndInPlay, isPutIntoPlay: false, revealingTurnTaker: TurnTaker);
                            if (base.UseUnityCoroutines)
                            {
                                yield return this.GameController.StartCoroutine(playHeroCard);
                            }
                            else
                            {
                                this.GameController.ExhaustCoroutine(playHeroCard);
                                yield return null;
                            }

                            // If the played card was limited and in play
                            if (isLimitedAndInPlay.Count > 0 && !this.GameController.IsInhibited(this) && !GameController.IsGameOver && !IsBeingDestroyed)
                            {
                                // Example: a limited card that stays in play gives true, so true
                                // == true and the hero flips again. A card that is not limited, or
                                // that left play, gives false and ends the loop. An empty list, an
                                // inhibited or destroying Font, or a finished game also stops it.
                                bool limit = isLimitedAndInPlay.First();
                                needToPlay = limit == hasBeenSet;
                            }
                            else
                            {
                                needToPlay = false;
                            }
                        }
                        while (needToPlay);
                    }
                    else
                    {
                        //They send a message that they can't use their cards.
                        IEnumerator e = this.SendMessage(this.Card.Title + " does not play a card from  " + hero.Name + "'s deck, as they cannot play cards.", Priority.Medium, null, true);
                        if (base.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(e);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(e);
                            yield return null;
                        }
                    }
                }
                else
                {
                    // Incapacitated or out-of-game heroes get a message instead of a play, and the
                    // loop moves on to the next hero.
                    message = this.GameController.SendMessageAction(hero.Name + " is incapacitated and cannot play a card.", Priority.Medium, this.GetCardSource());
                    if (base.UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(message);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(message);
                        yield return null;
                    }
                    Log.Debug(LogName.MegaComputer, hero.Name + " is incapacitated and cannot play a card.");
                }
            }
        }
    }
}
