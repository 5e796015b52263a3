/*
 * At the start of each hero's turn, if that hero is not incapacitated or out of the game, the hero
 * draws 2 cards. If at least one card was actually drawn, the top card of this card's own deck is
 * played. The cards drawn are collected in a list, and that list alone gates the play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
    public class AncientLibraryCardController : CardController
    {
        public AncientLibraryCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            //At the start of each active hero’s turn: that hero draws 2 cards, and if any were drawn, the top card of this card's deck is played.
            this.AddTrigger((PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker.IsHero && !p.ToPhase.TurnTaker.ToHero().IsIncapacitatedOrOutOfGame, (PhaseChangeAction p) => this.DrawAndPlayResponse(p), new TriggerType[] { TriggerType.DrawCard, TriggerType.PlayCard }, TriggerTiming.After);
        }

        private IEnumerator DrawAndPlayResponse(PhaseChangeAction phaseChange)
        {
            List<Card> storedResults = new List<Card>();
            // The drawn cards land in storedResults. A short or empty deck gives fewer than 2
            // entries.
            IEnumerator coroutine = this.DrawCards(this.FindHeroTurnTakerController(phaseChange.ToPhase.TurnTaker.ToHero()), 2, true, false, storedResults, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // One drawn card is enough to play a card. If nothing was drawn, for example from an
            // empty deck, no card is played.
            if (storedResults.Count<Card>() > 0)
            {
                // Plays from the deck of this card's own turn taker, not from the hero's deck.
                coroutine = base.PlayTopCardOfDeck(base.TurnTakerController, false, 1, false, null, null, null, false, null);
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
            yield break;
        }
    }
}
