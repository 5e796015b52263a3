/*
 * Discards a single card by moving it into the discarding hero's trash. The constructor picks the
 * hero controller, taking the given player first and otherwise the controller of the card's hero
 * owner. DoActionOnSuccess stops when that hero is incapacitated or out of the game; otherwise it
 * logs the discard under the responsible turn taker's name, or else under the hero's character
 * title, then runs the move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Discards a single card into the player's trash.
    /// </summary>
    public class DiscardCardAction : GameAction
    {
        /// <summary>
        /// When player is null the card's Owner is read, so cardToDiscard must not be null in that
        /// case; when the owner is not a hero either, HeroTurnTakerController is left unset.
        /// </summary>
        public DiscardCardAction(GameController gameController, HeroTurnTakerController player, Card cardToDiscard, TurnTaker responsibleTurnTaker, IEnumerable<IDecision> decisionSources = null)
            : base(gameController)
        {
            CardToDiscard = cardToDiscard;

            if (player != null)
            {
                HeroTurnTakerController = player;
            }
            else if (CardToDiscard.Owner != null && CardToDiscard.Owner.IsHero)
            {
                HeroTurnTakerController = this.GameController.FindHeroTurnTakerController(CardToDiscard.Owner.ToHero());
            }
            ResponsibleTurnTaker = responsibleTurnTaker;
            this.DecisionSources = decisionSources;
        }

        /// <summary>
        /// Same as the other constructor, but it also stores the CardSource, which is passed on to
        /// MoveCard.
        /// </summary>
        public DiscardCardAction(CardSource cardSource, HeroTurnTakerController player, Card cardToDiscard, TurnTaker responsibleTurnTaker, IEnumerable<IDecision> decisionSources = null)
            : this(cardSource.GameController, player, cardToDiscard, responsibleTurnTaker, decisionSources)
        {
            this.CardSource = cardSource;
        }

        /// <summary>
        /// The card that was actually discarded. NULL if the card selection was skipped.
        /// </summary>
        public Card CardToDiscard { get; private set; }

        /// <summary>
        /// The player discarding the card.
        /// </summary>
        public HeroTurnTakerController HeroTurnTakerController { get; set; }

        /// <summary>
        /// The character responsible for this discard (e.g. Expatriette).
        /// </summary>
        public TurnTaker ResponsibleTurnTaker { get; private set; }

        public override string ToString()
        {
            // A skipped selection leaves CardToDiscard null and shows up here as "None".
            string cardTitle = this.CardToDiscard != null ? this.CardToDiscard.Title : "None";
            return String.Format("[DiscardCardAction: Source={0}, Player={1}, CardToDiscard={2}]", this.SourceString, this.HeroTurnTakerController.CharacterCard.Title, cardTitle);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Nothing is moved or logged as discarded for a hero who is incapacitated or out of
            // the game.
            if (HeroTurnTakerController.HeroTurnTaker.IsIncapacitatedOrOutOfGame)
            {
                Log.Debug(HeroTurnTakerController.HeroTurnTaker.Name + " is incapacitated and cannot discard cards.");
                yield break;
            }

            Location origin = CardToDiscard.Location;
            {
                // move it to the trash
                string responsibleName = HeroTurnTakerController.CharacterCard.Title;
                // Naming the responsible turn taker credits the discard to whoever caused it,
                // rather than to the hero who lost the card.
                if (ResponsibleTurnTaker != null) 
                {
                    responsibleName = ResponsibleTurnTaker.Name;
                }
                Log.Debug(LogName.ResolvedAction, String.Format("{0} discards {1}.", responsibleName, CardToDiscard.Title));
                // The destination is the discarding hero's trash, which need not belong to the
                // card's owner. The decision sources, the responsible turn taker and the card
                // source are all passed through to the move.
                IEnumerator moveE = GameController.MoveCard(HeroTurnTakerController, CardToDiscard, HeroTurnTakerController.TurnTaker.Trash, false, false, true, decisionSources: DecisionSources, responsibleTurnTaker: ResponsibleTurnTaker, cardSource: CardSource);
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

            yield break;
        }
    }
}
