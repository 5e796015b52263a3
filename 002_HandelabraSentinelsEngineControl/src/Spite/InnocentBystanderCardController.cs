/*
 * A Victim card that, at the start of each hero turn taker's turn while their character card is
 * not flipped, lets that hero discard H - 2 cards to move it under the Safe House. The trigger
 * fires after the phase change. The handler checks hand size first, and only a complete discard
 * moves the card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class InnocentBystanderCardController : VictimCardController
    {
        public InnocentBystanderCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController, false)
        {

        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // This uses a predicate rather than a single turn taker, so it matches the start phase
            // of any hero turn.
            base.AddTriggers();
            // ...At the start of each of the hero turn takers' turns, ...if they are not flipped... 
            AddTrigger<PhaseChangeAction>((PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker.IsHero && !p.ToPhase.TurnTaker.CharacterCard.IsFlipped, DiscardToSaveVictimResponse, new TriggerType[]
            {
                TriggerType.DiscardCard, TriggerType.MoveCard

            }, TriggerTiming.After);
        }

        private IEnumerator DiscardToSaveVictimResponse(PhaseChangeAction phaseChange)
        {
            // ...that hero may discard H - 2 cards. If they do, ...put this card under the Safe House... 
            HeroTurnTakerController hero = GameController.FindHeroTurnTakerController(phaseChange.ToPhase.TurnTaker.ToHero());
            // For example H = 4 asks for 2 cards; a hero holding 1 card gets the message branch
            // instead of a partial offer.
            int numCards = H - 2;
            if (hero.NumberOfCardsInHand >= numCards)
            {
                List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                // The discard is optional, and storedResults collects the selection decisions that
                // the check below counts.
                var selectAndDiscardCards = SelectAndDiscardCards(hero, numCards, true, null, storedResults);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(selectAndDiscardCards);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(selectAndDiscardCards);
                    yield return null;
                }

                // Moves only if exactly numCards decisions came back and each completed with a
                // card, so declining or stopping part-way leaves this card in play.
                if (storedResults.Count() == numCards && storedResults.All(d => d.Completed && d.SelectedCard != null))
                {
                    selectAndDiscardCards = PutThisCardUnderSafeHouse();
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(selectAndDiscardCards);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(selectAndDiscardCards);
                        yield return null;
                    }
                }
            }
            else
            {
                // Names the hero and this card so players see why no discard was offered.
                var selectAndDiscardCards = SendMessage(hero.Name + " does not have enough cards in their hand to discard for " + Card.Title + ".", Priority.Low);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(selectAndDiscardCards);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(selectAndDiscardCards);
                    yield return null;
                }
            }
        }
    }
}
