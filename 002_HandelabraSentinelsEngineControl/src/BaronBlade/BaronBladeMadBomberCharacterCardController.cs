/*
 * Drives a two-sided villain character card. On the front side, which cannot be destroyed, villain
 * targets about to be played are cancelled and stacked under the card, and the size of that stack
 * sets the fire damage at the start of each villain turn; a destroy attempt flips the card
 * instead. The flip clears the front triggers, sets maximum HP, destroys hero Ongoing and
 * Equipment cards up to the stack size, returns stacked and trash cards to a shuffled deck, then
 * installs the flipped triggers. On the flipped side the trash count drives the damage and newly
 * played villain targets are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
	public class BaronBladeMadBomberCharacterCardController : VillainCharacterCardController
    {
        public BaronBladeMadBomberCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Destroyable only once flipped; while the front side is up, DestroyAttempted below
        /// answers a destroy by flipping the card.
        /// </summary>
        public override bool CanBeDestroyed
        {
            get
            {
                return this.CharacterCard.IsFlipped;
            }
        }

        /// <summary>
        /// Installs the triggers for whichever side is showing. Side-specific triggers go into
        /// SideTriggers so AfterFlipCardResponse can drop them all with RemoveSideTriggers before
        /// calling this again; without that removal both sides' triggers would be active at once.
        /// </summary>
        public override void AddTriggers()
        {
            base.AddTriggers();
            if(!Card.IsFlipped)
            {
                // On the front side, cards stacked under the character are overridden to count as
                // not in play; setting null on the flipped side drops that override.
                Card.UnderLocation.OverrideIsInPlay = false;

                // Runs Before the play resolves, so the villain target can be cancelled and moved
                // under the character instead of entering play.
                SideTriggers.Add(this.AddTrigger<PlayCardAction>((PlayCardAction a) => a.CardToPlay.IsVillain && a.CardToPlay.IsTarget, new Func<PlayCardAction, IEnumerator>(this.PlayVillainTargetResponse), new TriggerType[]
                {
                    TriggerType.CancelAction,
                    TriggerType.PlayCard
                }, TriggerTiming.Before, false));

                SideTriggers.Add(AddStartOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.StartVillainTurnResponse), TriggerType.DealDamage));

                if (GameController.Game.IsAdvanced)
                {
                    // On advanced difficulty the front side also feeds extra deck cards under the
                    // character each villain turn, which raises the fire damage and the flip's
                    // destruction count.
                    SideTriggers.Add(AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.AdvancedEndVillainTurnResponse), TriggerType.MoveCard));
                }
            }
            else
            {
                Card.UnderLocation.OverrideIsInPlay = null;

                SideTriggers.Add(AddStartOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(FlippedStartVillainTurnResponse), TriggerType.DealDamage));

                // Timing After: the villain target is destroyed only once its play has gone
                // through.
                SideTriggers.Add(this.AddTrigger<PlayCardAction>((PlayCardAction a) => a.CardToPlay.IsVillain && a.CardToPlay.IsTarget, new Func<PlayCardAction, IEnumerator>(this.FlippedPlayVillainTargetResponse), new TriggerType[]
                {
                    TriggerType.DestroyCard
                }, TriggerTiming.After, false));

                if (GameController.Game.IsAdvanced)
                {
                    SideTriggers.Add(AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.PlayTheTopCardOfTheVillainDeckResponse), TriggerType.MoveCard));
                }

                // The destroy response is registered only here, on the flipped side, the only side
                // where CanBeDestroyed returns true.
                AddDestroyAction(DefeatedResponse);
            }
        }

        /// <summary>
        /// Turns destruction into a flip; AfterFlipCardResponse then swaps the triggers over to the
        /// flipped side.
        /// </summary>
        public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
        {
            //If Baron Blade is destroyed, flip him.
            FlipCardAction action = new FlipCardAction(GameController, this);
            IEnumerator e = DoAction(action);
            // Every step in this class uses this pattern: under Unity the nested routine is
            // yielded through StartCoroutine, otherwise ExhaustCoroutine runs it to the end before
            // a single null is yielded.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }

        public override IEnumerator Play()
        {
            // Registers the front-side triggers when the card enters play.
            AddTriggers();

            yield return null;
        }

        protected override IEnumerator AfterFlipCardResponse(FlipCardAction flipCard)
        {
            //remove triggers
            RemoveSideTriggers();

            // The front triggers are removed first so none of them fire during the flip; then the
            // maximum HP is changed to 40.
            IEnumerator restoreHP = ChangeMaximumHP(Card, 40, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(restoreHP);
            }
            else
            {
                GameController.ExhaustCoroutine(restoreHP);
                yield return null;
            }

            //Baron Blade will destroy X Hero Ongoing and/or Equipment cards. X is the smaller of the number of cards under Baron Blade and the number of Hero Ongoing and Equipment cards in play.
            IEnumerable<Card> heroCards = GameController.FindCardsWhere((Card c) => c.IsInPlay && c.IsHero && (c.IsOngoing || c.IsEquipment));
            // Example: 5 cards under the character and 2 hero Ongoing or Equipment cards in play
            // gives X = 2. If X is 0, the else branch destroys nothing.
            int X = Math.Min(Card.UnderLocation.Cards.Count(), heroCards.Count());

            //message
            if (X > 0)
            {
                // The message announcing X goes out before DecisionMaker chooses the X cards to
                // destroy.
                IEnumerator message = GameController.SendMessageAction("Baron Blade will destroy " + X + " Hero Ongoing and/or Equipment cards.", Priority.High, new CardSource(this, null, false));
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug(LogName.MegaComputer, "Baron Blade will destroy " + X + " Hero Ongoing and/or Equipment cards.");

                //then, destroy them
                IEnumerator destroy = SelectAndDestroyCards(DecisionMaker, c => c.IsHero && (c.IsOngoing || c.IsEquipment), X);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroy);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroy);
                    yield return null;
                }
            }
            else
            {
                IEnumerator message = GameController.SendMessageAction("There are no cards under Baron Blade, so no Hero Ongoing and/or Equipment cards are destroyed.", Priority.Low, new CardSource(this, null, false));
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug(LogName.MegaComputer, "There are no cards under Baron Blade, so no Hero Ongoing and/or Equipment cards are destroyed.");
            }

            //Put all cards beneath Baron Blade into his deck.
            IEnumerator moveUnder = BulkMoveCards(Card.UnderLocation.Cards, TurnTaker.Deck);

            //Shuffle all cards in his trash into his deck.
            IEnumerator moveTrash = BulkMoveCards(TurnTaker.Trash.Cards, TurnTaker.Deck);

            // The stacked cards and the trash go back into the deck before the shuffle, so the
            // shuffle includes them; keep the three coroutines below in this order.
            IEnumerator shuffle = ShuffleDeck(TurnTaker);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(moveUnder);
                yield return GameController.StartCoroutine(moveTrash);
                yield return GameController.StartCoroutine(shuffle);
            }
            else
            {
                GameController.ExhaustCoroutine(moveUnder);
                GameController.ExhaustCoroutine(moveTrash);
                GameController.ExhaustCoroutine(shuffle);
                yield return null;
            }

            //add triggers for his mad bomber villain
            AddTriggers();
        }

        //At the end of the villain turn, put the top H - 2 cards of the Villain deck under Baron Blade, as far as the deck has cards.
        private IEnumerator AdvancedEndVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            // Example: H = 4 moves up to 2 cards, and with H of 2 or less the loop never runs. An
            // empty deck gives a null TopCard, so the remaining iterations do nothing.
            int amount = GameController.Game.H - 2;
            for (int i = 0; i < amount; i++)
            {
                Card topCard = TurnTaker.Deck.TopCard;
                if (topCard != null)
                {
                    IEnumerator e = MoveCard(topCard, Card.UnderLocation);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(e);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
        }

        //If the triggering card is a Villain card, destroy it.
        private IEnumerator FlippedPlayVillainTargetResponse(PlayCardAction playCardAction)
        {
            IEnumerator destroy = DestroyCard(playCardAction.CardToPlay);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroy);
            }
            else
            {
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
        }

        //At the start of the Villain turn, Baron Blade deals 1 Energy damage to the Hero with the highest current HP X times, where X is the number of cards in the villain trash.
        private IEnumerator FlippedStartVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            // The trash is counted once, when the trigger fires; for example, 4 trash cards give
            // four separate hits of 1 Energy damage, and an empty trash gives none.
            int X = TurnTaker.Trash.Cards.Count();
            IEnumerator damage = DealDamageToHighestHP(Card, 1, (Card c) => c.IsHero, X, DamageType.Energy);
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

        // If the triggering card is a Villain target, Baron Blade cancels its play and puts it under his character card instead. Then, play the top card of the Villain deck.
        private IEnumerator PlayVillainTargetResponse(PlayCardAction playCardAction)
        {
            string output = "Baron Blade puts " + playCardAction.CardToPlay.Title + " under his character card and plays the top card of the Villain deck.";
            IEnumerator message = GameController.SendMessageAction(output, Priority.High, new CardSource(this, null, false));
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(message);
            }
            else
            {
                GameController.ExhaustCoroutine(message);
                yield return null;
            }
            Log.Debug(LogName.MegaComputer, output);

            //put the card under Baron Blade's character
            IEnumerator cancel = CancelAction(playCardAction);
            // The cancel runs before the move, so the card ends up under the character rather than
            // in play; the deck's top card is played only after both have finished.
            IEnumerator move = MoveCard(playCardAction.CardToPlay, Card.UnderLocation);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(cancel);
                yield return GameController.StartCoroutine(move);
            }
            else
            {
                GameController.ExhaustCoroutine(cancel);
                GameController.ExhaustCoroutine(move);
                yield return null;
            }

            // Reuses the handler that the flipped side's advanced end-of-turn trigger uses.
            IEnumerator play = PlayTheTopCardOfTheVillainDeckResponse(playCardAction);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(play);
            }
            else
            {
                GameController.ExhaustCoroutine(play);
                yield return null;
            }
        }

        //At the start of the Villain turn, Baron Blade deals each non-villain target X Fire damage, where X is the number of cards under him.
        private IEnumerator StartVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            // The amount is passed as a per-target function that reads the current size of the
            // stack under the character; for example, 3 cards under gives 3 Fire damage to each
            // non-villain target, and 0 cards gives 0.
            Func<Card, int?> X = (Card target) => Card.UnderLocation.Cards.Count();
            IEnumerator dealDamage = DealDamage(Card, (Card c) => !c.IsVillain, X, DamageType.Fire);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamage);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamage);
                yield return null;
            }
        }
    }
}
