/*
 * Card controller whose card can be spent in two ways. Its power draws three cards and then
 * destroys the card. At the start of its owner's turn, the hero may destroy it to gain one extra
 * use-power action that turn. Play does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class AuxiliaryPowerSourceCardController : CardController
    {
        public AuxiliaryPowerSourceCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DestroyToIncreaseUsePowerResponse, new TriggerType[] {TriggerType.DestroyCard, TriggerType.IncreasePhaseActionCount});
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The draw runs before the destroy, so all three cards are drawn even though the card
            // leaves play right after.
            IEnumerator draw = DrawCards(HeroTurnTakerController, 3);
            IEnumerator destroy = DestroyCard(base.Card);
            if(UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(draw);
                yield return GameController.StartCoroutine(destroy);
            }
            else
            {
                GameController.ExhaustCoroutine(draw);
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
        }

        private IEnumerator DestroyToIncreaseUsePowerResponse(PhaseChangeAction phaseChange)
        {
            List<YesNoCardDecision> storedResults = new List<YesNoCardDecision>();
            // storedResults receives the yes/no decision so the answer can be read after the
            // coroutine finishes.
            IEnumerator yesNoE = MakeYesNoCardDecision(HeroTurnTakerController, SelectionType.DestroyCard, base.Card, storedResults: storedResults);
            // Coroutine pattern used throughout: under UseUnityCoroutines, yield to the engine;
            // otherwise exhaust synchronously and yield null once.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(yesNoE);
            }
            else
            {
                GameController.ExhaustCoroutine(yesNoE);
                yield return null;
            }
            // Only a yes goes on. Declining leaves the card in play and grants nothing.
            if (DidPlayerAnswerYes(storedResults))
            {
                // Grants one extra UsePower phase action for this turn before the card is
                // destroyed, so a yes trades the card for one more power use.
                IEnumerator additionalE = AdditionalPhaseActionThisTurn(TurnTaker, Phase.UsePower, 1, true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(additionalE);
                }
                else
                {
                    GameController.ExhaustCoroutine(additionalE);
                    yield return null;
                }
                IEnumerator destroyE = DestroyCard(base.Card);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyE);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyE);
                    yield return null;
                }
            }
        }
    }
}
