/*
 * Runs Baron Blade's villain character card across its two sides. On the front side the card
 * cannot be destroyed. A destroy attempt flips it instead, and the flip handler then resets
 * maximum HP, returns the trash to the deck, sends every Mobile Defense Platform card to the trash
 * and shuffles. The triggers that exist depend on IsFlipped when AddSideTriggers runs: the front
 * side checks the trash size at each start of turn and ends the game at 15 cards, while the back
 * side deals damage at end of turn. Advanced mode adds a deck mill on the front side and a damage
 * reduction on the back side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class BaronBladeCharacterCardController : VillainCharacterCardController
    {
        public BaronBladeCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Registers a status line that counts every card in the villain trash, since the
            // criteria accept all cards, so players can watch the number the start-of-turn check
            // compares against 15.
            var specialString = this.SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Trash, new LinqCardCriteria((Card c) => true), () => true);
            // ...if he is in his real form,
            specialString.Condition = () => !this.CharacterCard.IsFlipped;
        }

        /// <summary>
        /// Only the flipped side reports itself as destroyable; while unflipped, destruction goes
        /// through DestroyAttempted, which flips the card instead.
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
            // Triggers are chosen from the flip state at the moment this runs, so the front and
            // back branches register separate sets.
            if (!this.Card.IsFlipped)
            {
                //Start of Turn: If there are 15 or more cards in Baron Blade's trash, Baron Blade wins and the players lose.
                this.SideTriggers.Add(this.AddStartOfTurnTrigger(base.TurnTaker, this.StartVillainTurnResponse, new TriggerType[] { TriggerType.GameOver }));

                if (this.GameController.Game.IsAdvanced)
                {
                    //Advanced: At the end of Baron Blade's turn, discard H - 2 cards from the top of his deck.
                    this.SideTriggers.Add(this.AddEndOfTurnTrigger(base.TurnTaker, this.AdvancedEndVillainTurnResponse, new TriggerType[] { TriggerType.DiscardCard }));
                }

                // The front side registers only the moved-out-of-game defeat; the destroyed defeat
                // is added on the back side, where CanBeDestroyed is true.
                this.AddDefeatedIfMovedOutOfGameTriggers();
            }
            else
            {
                SideTriggers.Add(AddEndOfTurnTrigger(base.TurnTaker, this.FlippedEndVillainTurnResponse, new TriggerType[] { TriggerType.DealDamage }));
                if (this.GameController.Game.IsAdvanced)
                {
                    // Advanced: Reduce damage dealt to Baron Blade by 1.
                    this.SideTriggers.Add(this.AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard, 1));
                }
                this.AddDefeatedIfDestroyedTriggers(false);
            }
        }

        /// <summary>
        /// On the front side a destroy attempt becomes a flip credited to the destroy action's
        /// source; on the already flipped side nothing happens here.
        /// </summary>
        public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
        {
            if (!Card.IsFlipped)
            {
                //Whenever Baron Blade is destroyed, 
                FlipCardAction flipCardAction = new FlipCardAction(base.GameController, this, destroyCard.ActionSource);
                //"flip" him to his unhinged form.
                IEnumerator doFlipCoroutine = DoAction(flipCardAction);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(doFlipCoroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(doFlipCoroutine);
                }
            }
            yield break;
        }

        /// <summary>
        /// Playing the character card has no effect of its own.
        /// </summary>
        public override IEnumerator Play()
        {
            yield break;
        }

        //When Baron Blade flips, 
        public override IEnumerator AfterFlipCardImmediateResponse()
        {
            //restore his HP to 30, shuffle all of the cards from his trash back into his deck, and remove all Mobile Defense Platforms from play.
            IEnumerator coroutine = base.AfterFlipCardImmediateResponse();

            // The base flip response runs before every step below. Each step yields to the Unity
            // runner when UseUnityCoroutines is set and otherwise passes the coroutine to
            // ExhaustCoroutine.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
            }

            //restore his HP to 30,
            coroutine = base.ChangeMaximumHP(base.Card, 30, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
            }

            //need to make a clone of all the cards in trash since they're moving
            var trashCards = new List<Card>(this.TurnTaker.Trash.Cards);
            // shuffle all of the cards from his trash back into his deck,
            foreach (Card c in trashCards)
            {
                // Each trash card is moved to the deck one at a time; the deck is shuffled only
                // once, at the very end, after the platforms are handled.
                coroutine = base.MoveCard(c, base.TurnTaker.Deck);

                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                }
            }

            //and remove all Mobile Defense Platforms from play.
            var cardsToRemove = new List<Card>(this.GameController.FindCardsWhere(card => card.Identifier == "MobileDefensePlatform", true));
            // Matches cards by the identifier "MobileDefensePlatform", and the result is copied
            // into a list so that moving cards does not disturb the loop.
            foreach (Card card in cardsToRemove)
            {
                // Only copies that are in play have their triggers stripped, and this happens
                // before the move, so those triggers are gone when the card leaves.
                if (card.IsInPlay)
                {
                    var cardController = this.GameController.FindCardController(card);
                    cardController.RemoveAllTriggers();
                }
                // Cards under another card stay where they are; every other match goes to the
                // villain trash. Because the trash was emptied into the deck just before, the
                // trash afterwards holds only these platforms.
                if (!card.IsUnderCard)
                {
                    coroutine = base.MoveCard(card, base.TurnTaker.Trash);

                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                    }
                }
            }

            // The shuffle comes last so that the cards moved from the trash are mixed into the
            // deck.
            coroutine = base.ShuffleDeck(base.TurnTaker);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
            }
            yield break;
        }

        /// <summary>
        /// Mills H - 2 cards from the top of the villain deck. With H = 4 it tries twice; with H of
        /// 2 or less the loop never runs and no message is sent.
        /// </summary>
        private IEnumerator AdvancedEndVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            int amount = this.GameController.Game.H - 2;
            int numberOfCardsDiscarded = 0;
            for (int i = 0; i < amount; i++)
            {
                // An empty deck just skips that pass, so fewer cards than the amount may be
                // discarded; the counter records only the discards that happened.
                if (this.TurnTaker.Deck.TopCard != null)
                {
                    IEnumerator discardCoroutine = base.DiscardTopCard(this.TurnTaker.Deck);
                    if (UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(discardCoroutine);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(discardCoroutine);
                    }
                    numberOfCardsDiscarded++;
                }
            }
            if (numberOfCardsDiscarded > 0)
            {
                // Picks the singular or plural word for the summary, giving for example "1 card"
                // or "3 cards".
                string cards = numberOfCardsDiscarded == 1 ? "card" : "cards";
                IEnumerator sendMessageCoroutine = GameController.SendMessageAction($"Baron Blade discarded {numberOfCardsDiscarded} {cards} from his deck!", Priority.Medium, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(sendMessageCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(sendMessageCoroutine);
                }
            }
            yield break;
        }

        /// <summary>
        /// The damage comes from this card and hits one target: the highest-HP card that satisfies
        /// IsHero, for H energy damage.
        /// </summary>
        private IEnumerator FlippedEndVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            // If Baron Blade is in his unhinged form, at the end of his turn he deals the hero target with the highest HP H energy damage.
            IEnumerator dealDamageCoroutine = this.DealDamageToHighestHP(this.Card, 1, (Card c) => c.IsHero, base.H, DamageType.Energy);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageCoroutine);
            }
        }

        /// <summary>
        /// At the start of the villain turn, 15 or more trash cards sends the defeat text and ends
        /// the game as AlternateDefeat. Exactly 14 only sends a warning, and 13 or fewer does
        /// nothing.
        /// </summary>
        private IEnumerator StartVillainTurnResponse(PhaseChangeAction phaseChange)
        {
            int trashCount = this.GetNumberOfCardsInBaronBladesTrash();
            if (trashCount >= 15)
            {
                string defeatString = "Baron Blade's Terralunar Impulsion Beam activates, pulling the moon into the earth.";
                
                // The defeat text is shown first, and the same text is then passed to GameOver.
                IEnumerator messageCoroutine = this.SendMessage(defeatString, Priority.High, null, showCardSource: true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(messageCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(messageCoroutine);
                }
                IEnumerator gameOverCoroutine = GameOver(EndingResult.AlternateDefeat, defeatString);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(gameOverCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(gameOverCoroutine);
                }
            }
            else if (trashCount == 14)
            {
                string warning = "Warning: Baron Blade has 14 cards in his trash...";
                
                IEnumerator messageCoroutine = this.SendMessage(warning, Priority.Medium, null, showCardSource: true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(messageCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(messageCoroutine);
                }
            }
            yield break;
        }

        private int GetNumberOfCardsInBaronBladesTrash()
        {
            return this.TurnTaker.Trash.Cards.Count();
        }

        /// <summary>
        /// The ending type follows the side that is up: a flipped card gives
        /// VillainDestroyedVictory and an unflipped one gives PrematureVictory.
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
