/*
 * Plays a card, or puts it into play, in two phases. DoActionOnSuccess refuses hero cards whose
 * owner's character card is flipped, logs the play, places the card in play when its controller
 * allows it, lifts any inhibitor, runs BasePlay, may add triggers early and records the play in
 * the journal. RunAfterActionAndAfterTriggers then continues when the card is in play and not
 * under another card, or when it does not enter play at all. In that case it announces targets
 * entering play, runs the card's own Play, and moves any card that is not a keeper into its
 * controller's trash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class PlayCardAction : GameAction
    {
        /// <summary>
        /// Origin is taken from the card's location at construction, before anything has moved.
        /// </summary>
        public PlayCardAction(GameController gameController, TurnTakerController turnTaker, Card cardToPlay, bool isPutIntoPlay, TurnTaker responsibleTurnTaker)
            : base(gameController)
        {
            this.TurnTakerController = turnTaker;
            CardToPlay = cardToPlay;
            IsPutIntoPlay = isPutIntoPlay;
            Origin = cardToPlay.Location;
            ResponsibleTurnTaker = responsibleTurnTaker;
            AllowPutIntoPlayCancel = false;
        }

        /// <summary>
        /// Same as the other constructor, but it also stores the CardSource, which is handed to
        /// TargetEntersPlay.
        /// </summary>
        public PlayCardAction(CardSource cardSource, TurnTakerController turnTaker, Card cardToPlay, bool isPutIntoPlay, TurnTaker responsibleTurnTaker)
            : this(cardSource.GameController, turnTaker, cardToPlay, isPutIntoPlay, responsibleTurnTaker)
        {
            this.CardSource = cardSource;
        }

        public Card CardToPlay { get; private set; }
        public bool IsPutIntoPlay { get; set; }
        public bool AllowPutIntoPlayCancel { get; set; }
        /// <summary>
        /// The card controller is looked up again on each read; with no card this is false.
        /// </summary>
        public bool EntersPlay
        {
            get
            {
                if (CardToPlay != null)
                {
                    var cc = GameController.FindCardController(CardToPlay);
                    return cc.CanEnterPlay;
                }
                return false;
            }
        }

        public TurnTakerController TurnTakerController { get; private set; }
        public Location Origin { get; private set; }
        public TurnTaker ResponsibleTurnTaker { get; private set; }

        public override string ToString()
        {
            return String.Format("[PlayCard: Source={0}, CardToPlay={1}]", this.SourceString, CardToPlay.Title);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // A flipped character card is treated as incapacitated, so none of that hero's cards
            // are played.
            if (CardToPlay.IsHero && CardToPlay.Owner.CharacterCard.IsFlipped)
            {
                Log.Debug(CardToPlay.Owner.Name + " is incapacitated and cannot play cards.");
                yield break;
            }

            Location origin = CardToPlay.Location;
            {
                // IsPutIntoPlay only changes the log wording here.
                string plays = IsPutIntoPlay ? "{0} puts {1} into play." : "{0} plays {1}.";
                Log.Debug(LogName.ResolvedAction, String.Format(plays, this.SourceString, CardToPlay.Title));
                CardController cc = GameController.FindCardController(CardToPlay);

                // place it in play
                if (EntersPlay)
                {
                    // The card goes into play for the turn taker of its card controller.
                    cc.TurnTakerController.TurnTaker.PlayCard(this.CardToPlay);
                }

                if (cc != null)
                {
                    // If the card was inhibited, and is entering play somewhere, remove that inhibit
                    if (this.GameController.IsInhibited(cc))
                    {
                        this.GameController.RemoveInhibitor(cc);
                    }


                    // BasePlay runs before triggers may be added and before the card's own Play,
                    // which waits for the second phase.
                    IEnumerator baseE = cc.BasePlay();
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(baseE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(baseE);
                        yield return null;
                    }

                    // Only controllers that allow it get their triggers now.
                    if (cc.AllowAddingTriggersBeforePlay)
                    {
                        cc.AddTriggers();
                    }

                    this.GameController.Game.Journal.RecordPlayCard(this.CardToPlay, this.ResponsibleTurnTaker);
                }
            }
            yield break;
        }

        public override IEnumerator RunAfterActionAndAfterTriggers()
        {
            // Is it in play?
            if (CardToPlay.IsInPlayAndNotUnderCard || !EntersPlay)
            {
                // Only targets are announced as entering play, and this happens before the card's
                // own Play runs.
                if (CardToPlay.IsTarget)
                {
                    IEnumerator targetEnters = GameController.TargetEntersPlay(CardToPlay, CardSource);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(targetEnters);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(targetEnters);
                        yield return null;
                    }
                }

                CardController cc = GameController.FindCardController(CardToPlay);
                IEnumerator playCardE = cc.Play(); // tell it to do its custom stuff
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(playCardE);
                }
                else
                {
                    GameController.ExhaustCoroutine(playCardE);
                    yield return null;
                }

                // Keepers stay where Play left them; every other card goes to the trash once its
                // effect has run.
                if (!CardToPlay.IsKeeper)
                {
                    // send it to the trash
                    CardController cardController = GameController.FindCardController(CardToPlay);
                    // The trash belongs to the card controller's turn taker, and the move has no
                    // card source.
                    IEnumerator moveE = GameController.MoveCard(cardController.TurnTakerController, CardToPlay, cardController.TurnTakerController.TurnTaker.Trash);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(moveE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(moveE);
                        yield return null;
                    }
                }
            }
        }
    }
}
