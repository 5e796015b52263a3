/*
 * Runs Baron Blade's two-sided villain character card. While the front side is up, each villain
 * target that gets played is tucked under the card. The size of that pile sets the start-of-turn
 * fire damage, and on Advanced the pile grows by Game.H minus 2 deck cards at each end of turn. A
 * destroy attempt flips the card instead: the flip sets maximum HP to 40, destroys hero ongoing or
 * equipment cards up to the pile size, returns the pile and the villain trash to the deck and
 * shuffles. On the back side newly played villain targets are destroyed, start-of-turn energy
 * damage scales with the trash, and the card can be destroyed. AddSideTriggers reads IsFlipped, so
 * which triggers exist depends on the face showing.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller.BaronBlade;
using Handelabra.Sentinels.Engine.Model;

using System;
using System.Collections.Generic;
using System.Linq;

using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade 
{
    public class MadBomberBladeCharacterCardController : VillainCharacterCardController
    {
        public MadBomberBladeCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The count of cards under this card is shown only while the front side is up, since
            // the flip moves that pile into the deck.
            SpecialStringMaker.ShowNumberOfCardsUnderCard(Card).Condition = () => !Card.IsFlipped;
        }

        /// <summary>
        /// Only the flipped side can be destroyed; on either side DestroyAttempted answers a
        /// destroy with a flip.
        /// </summary>
        public override bool CanBeDestroyed
        {
            get
            {
                return CharacterCard.IsFlipped;
            }
        }

        public override void AddSideTriggers()
        {
            if (!this.Card.IsFlipped)
            {
                // Villain targets that are played are put under Baron Blade's character card.
                this.Card.UnderLocation.OverrideIsInPlay = false;

                // After a villain target is played on the front side, PlayVillainTargetResponse
                // moves it under this card and then plays the top villain card, so each played
                // target both grows the pile and leads to another play.
                this.SideTriggers.Add(this.AddTrigger<PlayCardAction>((PlayCardAction a) => a.CardToPlay.IsVillain && a.CardToPlay.IsTarget, PlayVillainTargetResponse, new TriggerType[] { TriggerType.MoveCard, TriggerType.PlayCard }, TriggerTiming.After));

                // Start-of-turn fire damage whose amount is the pile size, see
                // StartVillainTurnResponse.
                this.SideTriggers.Add(AddStartOfTurnTrigger(this.TurnTaker, StartVillainTurnResponse, TriggerType.DealDamage));
                if (GameController.Game.IsAdvanced)
                {
                    this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, AdvancedEndVillainTurnResponse, TriggerType.MoveCard));
                }
                // On the front side the only defeat trigger added is for leaving the game, which
                // GetEndingResultType reports as a premature victory.
                this.AddDefeatedIfMovedOutOfGameTriggers();
            }
            else
            {
                // Cleared back to null so the front side's false in-play override no longer
                // applies to the under location.
                this.Card.UnderLocation.OverrideIsInPlay = null;

                this.SideTriggers.Add(AddStartOfTurnTrigger(this.TurnTaker, FlippedStartVillainTurnResponse, TriggerType.DealDamage));
                // Once flipped, each villain target played afterwards is destroyed straight away
                // instead of being stacked under the card.
                this.SideTriggers.Add(this.AddTrigger<PlayCardAction>((PlayCardAction a) => a.CardToPlay.IsVillain && a.CardToPlay.IsTarget, FlippedPlayVillainTargetResponse, new TriggerType[] { TriggerType.DestroyCard }, TriggerTiming.After));
                if (GameController.Game.IsAdvanced)
                {
                    this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, PlayTheTopCardOfTheVillainDeckResponse, TriggerType.MoveCard));
                }
                // Destruction defeats him only on this side, matching CanBeDestroyed.
                this.AddDefeatedIfDestroyedTriggers();
            }
        }

        /// <summary>
        /// Answers an attempted destruction by flipping this card, passing the destroy action's
        /// source on as the flip's source; the flip's effects are in
        /// AfterFlipCardImmediateResponse.
        /// </summary>
        public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
        {
            FlipCardAction flipCardAction = new FlipCardAction(GameController, this, destroyCard.ActionSource);
            IEnumerator flipCoroutine = DoAction(flipCardAction);
            // Under Unity the coroutine is handed to the engine's scheduler; otherwise
            // ExhaustCoroutine runs it to completion before a single yield, and every later step
            // in this class uses the same two branches.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(flipCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(flipCoroutine);
                yield return null;
            }
        }

        /// <summary>
        /// Any card in this card's under location counts as indestructible, so destroy effects
        /// cannot shrink the pile that sets the fire damage and the flip's destroy count.
        /// </summary>
        public override bool IsCardIndestructible(Card card)
        {
            if (card.Location == Card.UnderLocation)
            {
                return true;
            }
            return false;
        }

        public override IEnumerator AfterFlipCardImmediateResponse()
        {
            // The base flip handling runs first, before this side's own flip effects.
            IEnumerator baseCoroutine = base.AfterFlipCardImmediateResponse();
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(baseCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(baseCoroutine);
                yield return null;
            }

            // change Baron Blade's maximum HP to 40
            IEnumerator restoreCoroutine = ChangeMaximumHP(this.Card, 40, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(restoreCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(restoreCoroutine);
                yield return null;
            }

            // will destroy # of hero ongoing and/or equipment cards which are in play as a reaction to flipping; # determined by the number of cards under Baron Blade.
            IEnumerable<Card> heroCards = GameController.FindCardsWhere(c => c.IsInPlay && c.IsHero && (c.IsOngoing || c.IsEquipment), true);
            // X is capped by both the pile size and the hero cards available; e.g. 3 cards under
            // and 5 hero ongoing or equipment cards in play gives 3, while 3 under and only 1 such
            // hero card gives 1.
            int X = Math.Min(this.Card.UnderLocation.Cards.Count(), heroCards.Count());
            // X is 0 when either the pile or the set of matching hero cards is empty, and then
            // only the message below is sent.
            if (X > 0)
            {
                IEnumerator messageCoroutine = GameController.SendMessageAction("Baron Blade will destroy " + X + " Hero Ongoing and/or Equipment cards.", Priority.High, GetCardSource(), null, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(messageCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(messageCoroutine);
                    yield return null;
                }
                Log.Debug(LogName.MegaComputer, "Baron Blade will destroy " + X + " Hero Ongoing and/or Equipment cards.");
                // DecisionMaker chooses which X cards are destroyed; the criteria repeat the hero
                // ongoing or equipment filter used to count them.
                IEnumerator destroyCoroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria(c => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment"), X);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyCoroutine);
                    yield return null;
                }
            }
            else
            {
                IEnumerator messageCoroutine = GameController.SendMessageAction("There are no cards under Baron Blade, so no Hero Ongoing and/or Equipment cards are destroyed.", Priority.Low, GetCardSource(), null, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(messageCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(messageCoroutine);
                    yield return null;
                }
                Log.Debug(LogName.MegaComputer, "There are no cards under Baron Blade, so no Hero Ongoing and/or Equipment cards are destroyed.");
            }

            // move cards under Baron Blade and the villain trash into the villain deck, then shuffle it
            IEnumerator moveUnderCoroutine = BulkMoveCards(this.Card.UnderLocation.Cards, this.TurnTaker.Deck);
            // X must be read from the pile before these moves empty it into the deck; the shuffle
            // runs last so the returned pile and trash cards are mixed in.
            IEnumerator moveTrashCoroutine = BulkMoveCards(this.TurnTaker.Trash.Cards, this.TurnTaker.Deck);
            IEnumerator shuffleCoroutine = ShuffleDeck(TurnTaker);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(moveUnderCoroutine);
                yield return GameController.StartCoroutine(moveTrashCoroutine);
                yield return GameController.StartCoroutine(shuffleCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(moveUnderCoroutine);
                GameController.ExhaustCoroutine(moveTrashCoroutine);
                GameController.ExhaustCoroutine(shuffleCoroutine);
                yield return null;
            }

            yield break;
        }

        private IEnumerator AdvancedEndVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            // Cards moved each Advanced end of turn equal Game.H minus 2; e.g. Game.H of 4 moves
            // 2, Game.H of 3 moves 1 and the message says "card", and Game.H of 2 or less moves
            // none and sends no message.
            int amount = GameController.Game.H - 2;
            if (CharacterCard != null && amount > 0)
            {
                string amountStr = amount == 1 ? "card" : amount + " cards";
                IEnumerator messageCoroutine = GameController.SendMessageAction(CharacterCard.Title + " moves the top " + amountStr + $" of his deck under his character card.", Priority.Medium, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(messageCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(messageCoroutine);
                    yield return null;
                }
            }

            for (int i = 0; i < amount; i++)
            {
                // The deck's top card is read again on each pass; an empty deck gives null and
                // that pass moves nothing, so fewer than amount cards can end up under the card.
                Card topCard = TurnTaker.Deck.TopCard;
                if (topCard != null)
                {
                    IEnumerator moveCoroutine = MoveCard(topCard, this.Card.UnderLocation);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(moveCoroutine);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(moveCoroutine);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only on the flipped side, destroying the villain target that was just played.
        /// </summary>
        private IEnumerator FlippedPlayVillainTargetResponse(PlayCardAction playCardAction)
        {
            IEnumerator destroyCoroutine = this.DestroyCard(playCardAction.CardToPlay);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyCoroutine);
                yield return null;
            }
        }

        private IEnumerator FlippedStartVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            // Energy damage equals the villain trash size at turn start, dealt by this card to the
            // highest-HP hero target; e.g. 6 cards in the trash deals 6.
            int X = this.TurnTaker.Trash.Cards.Count();
            IEnumerator damageCoroutine = DealDamageToHighestHP(this.Card, 1, target => target.IsHero, X, DamageType.Energy);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damageCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(damageCoroutine);
                yield return null;
            }
        }

        private IEnumerator PlayVillainTargetResponse(PlayCardAction playCardAction)
        {
            // The message is sent before the move, and the top villain card is played only after
            // the target is under the card.
            string output = "Baron Blade puts " + playCardAction.CardToPlay.Title + " under his character card and plays the top card of the Villain deck.";
            IEnumerator messageCoroutine = GameController.SendMessageAction(output, Priority.High, GetCardSource());
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(messageCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(messageCoroutine);
                yield return null;
            }
            Log.Debug(LogName.MegaComputer, output);

            IEnumerator moveCoroutine = MoveCard(playCardAction.CardToPlay, this.Card.UnderLocation);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(moveCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(moveCoroutine);
                yield return null;
            }
            IEnumerator playCoroutine = PlayTheTopCardOfTheVillainDeckResponse(playCardAction);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(playCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(playCoroutine);
                yield return null;
            }
        }

        private IEnumerator StartVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            // The amount is a function evaluated per target that returns the current pile count,
            // so e.g. 4 cards under means 4 fire damage to each target that is not a villain.
            Func<Card, int?> X = (target) => this.Card.UnderLocation.Cards.Count();
            IEnumerator damageCoroutine = DealDamage(this.Card, c => !c.IsVillain, X, DamageType.Fire);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damageCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(damageCoroutine);
                yield return null;
            }
        }
        
        /// <summary>
        /// Flipped means he was beaten on his back side, a villain-destroyed victory; on the front
        /// side the only defeat trigger added is leaving the game, reported as a premature victory.
        /// </summary>
        protected override EndingResult GetEndingResultType()
        {
            if (this.Card.IsFlipped)
            {
                return EndingResult.VillainDestroyedVictory;
            }
            else
            {
                return EndingResult.PrematureVictory;
            }
        }
    }
}
