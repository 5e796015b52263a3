/*
 * Grants every hero an extra card play, power use and draw while this card is in play, and plays
 * villain cards much faster in return. AddTriggers registers the per-hero extra-action triggers
 * and two phase-change triggers, while Play applies the same three increases at once through
 * AddAdditionalPhaseActionPlay. Each phase start plays the top villain card. During a hero's turn,
 * that hero is asked whether to skip the turn, and answering yes destroys this card and then ends
 * the turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
    public class ThePillarsOfHerculesCardController : CardController
    {
        public ThePillarsOfHerculesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Each hero gets an additional play, power and draw in those phases.
            foreach (HeroTurnTaker item in this.GameController.AllHeroes)
            {
                AddAdditionalPhaseActionTrigger(item, Phase.PlayCard, 1);
                AddAdditionalPhaseActionTrigger(item, Phase.UsePower, 1);
                AddAdditionalPhaseActionTrigger(item, Phase.DrawCard, 1);
            }

            // At the start of each phase: Play the top card of the villain deck.
            this.AddTrigger((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart,
                PlayTheTopCardOfTheVillainDeckWithMessageResponse,
                TriggerType.PlayCard,
                TriggerTiming.After);

            // At the start of each phase of a hero turn: that hero may skip the turn to destroy this card.
            this.AddTrigger((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart && phaseChange.ToPhase.TurnTaker.IsHero,
                SkipTurnToDestroyResponse,
                new TriggerType[] { TriggerType.SkipTurn, TriggerType.DestroyCard },
                TriggerTiming.After);
        }

        public override IEnumerator Play()
        {
            // Play repeats the three increases for each hero in the order power, play, draw, and
            // each coroutine finishes before the next one starts, in either mode.
            foreach (HeroTurnTaker item in this.GameController.AllHeroes)
            {
                IEnumerator power = AddAdditionalPhaseActionPlay(item, Phase.UsePower, 1);
                IEnumerator play = AddAdditionalPhaseActionPlay(item, Phase.PlayCard, 1);
                IEnumerator draw = AddAdditionalPhaseActionPlay(item, Phase.DrawCard, 1);

                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(power);
                    yield return GameController.StartCoroutine(play);
                    yield return GameController.StartCoroutine(draw);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(power);
                    this.GameController.ExhaustCoroutine(play);
                    this.GameController.ExhaustCoroutine(draw);
                    yield return null;
                }
            }

            yield break;
        }

        private IEnumerator SkipTurnToDestroyResponse(PhaseChangeAction phaseChange)
        {
            // Ask the hero whether to skip their turn.

            List<YesNoDecision> storedResults = new List<YesNoDecision>();
            
            IEnumerator yesNoE;
            // The question goes to the controller of the hero whose turn it is, found from the new
            // phase's turn taker, and storedResults collects the answer.
            yesNoE = MakeYesNoAmountDecision(this.GameController.FindHeroTurnTakerController(phaseChange.ToPhase.TurnTaker.ToHero()), SelectionType.SkipTurn, 1, storedResults: storedResults);

            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(yesNoE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(yesNoE);
                yield return null;
            }

            // If so, this card is destroyed.
            if (this.DidPlayerAnswerYes(storedResults))
            {
                // The card is removed first, and only then does SkipToNextTurn end the current
                // turn.
                IEnumerator destroyE = this.DestroyCard(Card, false);
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(destroyE);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(destroyE);
                    yield return null;
                }

                // Now the turn ends
                IEnumerator skipToNextE = this.SkipToNextTurn();
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(skipToNextE);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(skipToNextE);
                    yield return null;
                }
            }
        }
    }
}
