/*
 * Runs the villain turn taker for Omnitron. It normalizes drone hit points, puts the Cosmic
 * variant's starting components into play, and replaces the normal loss on the character card's
 * destruction with a rule that heroes win only once no device other than the character card is in
 * play. When the character card is in play, triggers send it out of the game instead of to the
 * trash on destruction and then run the game-over check. If that check fails, a trigger is added
 * that repeats the check after every action. If the character card is already out of play, that
 * every-action check is registered directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class OmnitronTurnTakerController : TurnTakerController
    {
        public OmnitronTurnTakerController(TurnTaker turnTaker, GameController gameController)
            : base(turnTaker, gameController)
        {
            // Each deck card with identifier S84AutomatonDrone gets a maximum HP equal to H when
            // its value is unset or differs. Example: with H = 4, a drone at 3 is set to 4 and one
            // already at 4 is skipped.
            foreach (Card card in TurnTaker.Deck.Cards.Where((Card c) => c.Identifier == "S84AutomatonDrone" && (c.MaximumHitPoints.GetValueOrDefault() != this.GameController.Game.H || !c.MaximumHitPoints.HasValue)))
            {
                card.SetMaximumHP(this.GameController.Game.H, !card.IsInPlayAndNotUnderCard);
            }
        }

        protected override IEnumerable<SpecialString> SpecialStrings
        {
            get
            {
                List<SpecialString> list = new List<SpecialString>();
                // The reminder appears only once the character card has left play, when the device
                // rule decides the outcome.
                if (!base.CharacterCard.IsInPlayAndNotUnderCard)
                {
                    list.Add(new SpecialString(() => "Heroes cannot win until there are no devices in play.", new CardSource(this.CharacterCardController, null, false, false), () => true, null));
                }
                return list;
            }
        }

        public override void AddTriggers()
        {
            // Add a game over check if this turn taker is omnitron and the character card is active

            if (CharacterCardController is OmnitronCharacterCardController)
            {
                if (CharacterCard.IsInPlayAndNotUnderCard)
                {
                    // If this is the omnitron turn taker (and therefore charactercard), there isn't a loss until
                    // there isn't any device in play other than this dude.
                    Trigger<DestroyCardAction> destroyMoveCardAction = new Trigger<DestroyCardAction>(this.GameController, (DestroyCardAction destroyCard) => destroyCard.CardToDestroy.Card == CharacterCard, new Func<DestroyCardAction, IEnumerator>(this.OmnitronBeingDestroyed), new TriggerType[]
                    {
                        TriggerType.GameOver
                    }, TriggerTiming.Before, new CardSource(CharacterCardController, null, false, false), null, false, true);

                    // The after-destroy trigger runs the game-over check once the destroy action
                    // has finished.
                    Trigger<DestroyCardAction> destroyDestroyCardAction = new Trigger<DestroyCardAction>(this.GameController, (DestroyCardAction destroyCard) => destroyCard.CardToDestroy.Card == CharacterCard, new Func<DestroyCardAction, IEnumerator>(this.OmnitronDestroyedResponse), new TriggerType[]
                    {
                        TriggerType.GameOver,
                        TriggerType.Hidden
                    }, TriggerTiming.After, new CardSource(CharacterCardController, null, false, false), null, false, true);
                    this.GameController.AddTrigger(destroyMoveCardAction);
                    this.GameController.AddTrigger(destroyDestroyCardAction);
                    // Catch in case the card is moved out of the game instead of destroyed.
                    Trigger<MoveCardAction> moveMoveCardAction = new Trigger<MoveCardAction>(this.GameController, (MoveCardAction m) => m.CardToMove == CharacterCard && m.Destination.IsOutOfGame, new Func<MoveCardAction, IEnumerator>(this.OmnitronDestroyedResponse), new TriggerType[]
                    {
                        TriggerType.GameOver,
                        TriggerType.Hidden
                    }, TriggerTiming.After, new CardSource(CharacterCardController, null, false, false), null, false, true);
                    this.GameController.AddTrigger(moveMoveCardAction);
                }
                else
                {
                    // This matches every game action and rechecks after each one, since any
                    // destruction or removal could take the last device out of play.
                    Trigger<GameAction> endOfEncounterHidden = new Trigger<GameAction>(this.GameController, (GameAction da) => true, new Func<GameAction, IEnumerator>(this.CheckForGameOver), new TriggerType[]
                    {
                        TriggerType.GameOver,
                        TriggerType.Hidden
                    }, TriggerTiming.After, new CardSource(CharacterCardController, null, false, false), null, false, true);
                    this.GameController.AddTrigger(endOfEncounterHidden);
                }
            }
        }

        public override IEnumerator StartGame()
        {
            // Only the Cosmic variant has a starting setup here; other character controllers start
            // with nothing extra.
            if (this.CharacterCardController is CosmicOmnitronCharacterCardController)
            {
                Log.Debug("Cosmic Omnitron starts the game by putting H - 2 component cards into play.");
                // This takes the first H - 2 component cards in deck order. Example: H = 5 puts 3
                // components into play. With H = 2 or less, Take receives a zero or negative count
                // and returns none. If fewer components exist, all of them are played.
                List<Card> components = TurnTaker.Deck.Cards.Where((Card c) => c.IsComponent).Take(this.GameController.Game.H - 2).ToList();
                foreach (Card c in components)
                {
                    IEnumerator play = this.GameController.PlayCard(this, c, true, null, false, new CardSource(CharacterCardController, null, false, false), null);
                    if (UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(play);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(play);
                    }
                }
                {
                    // Shuffling after the plays randomizes the remaining deck, since the
                    // components were taken from its existing order.
                    IEnumerator shuffle = this.GameController.ShuffleCards(base.TurnTaker.Deck, new CardSource(this.CharacterCardController, null, false, false));
                    if (UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(shuffle);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(shuffle);
                    }
                }
            }
            yield break;
        }

        private IEnumerator CheckForGameOver(GameAction action)
        {
            // Any in-play device other than one whose definition is OmnitronCharacter keeps the
            // game going. The action argument is never consulted, which lets the destroy response
            // pass null.
            bool devicesInPlay = this.GameController.GetAllCards().Any((Card card) => card.IsInPlayAndNotUnderCard && card.IsDevice && card.Definition.Identifier != "OmnitronCharacter");
            if (!devicesInPlay)
            {
                string ending = "Omnitron and all of its creations are no longer functional.\nHeroes have saved the day!";

                {
                    // This ends the game as an alternate victory rather than the standard villain
                    // defeat.
                    IEnumerator gameOverE = this.GameController.GameOver(EndingResult.AlternateVictory, ending, null);
                    if (UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(gameOverE);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(gameOverE);
                    }
                }
            }
            yield break;
        }

        private IEnumerator OmnitronBeingDestroyed(DestroyCardAction destroyCard)
        {
            // Omnitron is weird, and gets moved into out of game, which prevents game over from ticking.
            destroyCard.PreventMoveToTrash = true;
            // The destination set here is TurnTaker.OutOfGame, the kind of location the
            // out-of-game move trigger in AddTriggers matches.
            destroyCard.SetPostDestroyDestination(TurnTaker.OutOfGame);
            yield break;
        }

        private IEnumerator OmnitronDestroyedResponse(GameAction action)
        {
            // The check runs at once, so if no other devices remain the heroes win at the moment
            // the character card is destroyed.
            IEnumerator tryGameOver = this.CheckForGameOver(null);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(tryGameOver);
            }
            else
            {
                this.GameController.ExhaustCoroutine(tryGameOver);
            }

            // If devices remain, the player is told why the game continues, and a hidden trigger
            // rechecks after every later action until the last device leaves play.
            if (!this.GameController.IsGameOver)
            {
                {
                    IEnumerator e = this.GameController.SendMessageAction("Omnitron has been defeated, however the heroes cannot win until there are no devices in play.", Priority.High, null, null, false);
                    if (UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(e);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(e);
                    }
                }
                
                Trigger<GameAction> trigger = new Trigger<GameAction>(this.GameController, (GameAction da) => true, new Func<GameAction, IEnumerator>(CheckForGameOver), new TriggerType[]
                {
                    TriggerType.Hidden
                }, TriggerTiming.After, new CardSource(CharacterCardController, null, false, false), null, false, true);
                this.GameController.AddTrigger(trigger);
            }
            yield break;
        }
    }
}
