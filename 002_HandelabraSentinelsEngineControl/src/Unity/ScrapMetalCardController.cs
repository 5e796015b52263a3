/*
 * Keeps a card in play whose survival depends on the hero's mechanical golems. Play does nothing.
 * At the end of the owner's turn, the hero is asked to return a mechanical golem to hand. If none
 * ends up in the hand, this card destroys itself. At the start of the owner's turn, the hero
 * answers yes or no to playing a card; if yes and a card is played, this card destroys itself.
 * Both responses collect decisions into lists and inspect them only after the coroutine has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class ScrapMetalCardController : CardController
    {
        public ScrapMetalCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // Both triggers are keyed to this card's own TurnTaker.
            base.AddEndOfTurnTrigger(TurnTaker, TakeBackOrDestroyResponse, new TriggerType[] { TriggerType.MoveCard, TriggerType.DestroyCard });
            base.AddStartOfTurnTrigger(TurnTaker, PlayCardAndDestroyResponse, new TriggerType[] { TriggerType.PlayCard, TriggerType.DestroyCard });
        }

        private IEnumerator TakeBackOrDestroyResponse(PhaseChangeAction phaseChange)
        {
            // The selection coroutine fills this list, and it is read only after that coroutine
            // has run, which is why the check follows the run.
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            IEnumerator takeBack = SelectAndReturnCardsToPlayersHands(this.HeroTurnTakerController, 1, (Card c) => c.IsMechanicalGolem, false, 0, storedResults, "mechanical golem cards");
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(takeBack);
            }
            else
            {
                GameController.ExhaustCoroutine(takeBack);
                yield return null;
            }

            // A return counts only if the chosen card now sits in the hero's hand, not merely if a
            // selection was made. An empty list, or a completed pick whose card ended elsewhere,
            // leads to destroying this card.
            if (!storedResults.Any((SelectCardDecision d) => d.Completed && d.SelectedCard != null && d.SelectedCard.Location == base.HeroTurnTaker.Hand))
            {
                IEnumerator destroy = base.DestroyCard(base.Card);
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(destroy);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroy);
                    yield return null;
                }
            }

            yield break;
        }

        private IEnumerator PlayCardAndDestroyResponse(PhaseChangeAction phaseChange)
        {
            List<YesNoDecision> yesNoResults = new List<YesNoDecision>();
            IEnumerator decideYes = base.MakeYesNoDecision(this.HeroTurnTakerController, SelectionType.PlayCard, false, null, yesNoResults);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(decideYes);
            }
            else
            {
                GameController.ExhaustCoroutine(decideYes);
                yield return null;
            }

            // Answering no skips both the play and the self-destruction.
            if (base.DidPlayerAnswerYes(yesNoResults))
            {
                List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                IEnumerator play = base.SelectAndPlayCardFromHand(this.HeroTurnTakerController, true, storedResults);
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(play);
                }
                else
                {
                    GameController.ExhaustCoroutine(play);
                    yield return null;
                }

                // Destruction depends only on a completed selection with a card. Playing any card
                // from hand, not just a golem, costs this card.
                if (storedResults.Any((SelectCardDecision d) => d.Completed && d.SelectedCard != null))
                {
                    IEnumerator destroy = base.DestroyCard(base.Card);
                    if (base.UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(destroy);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(destroy);
                        yield return null;
                    }
                }
            }

            yield break;
        }
    }
}
