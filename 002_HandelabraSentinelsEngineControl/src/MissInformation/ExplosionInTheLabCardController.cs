/*
 * Gives the card two triggers on its owner's turns. At the end of the turn, each hero with at
 * least three cards in play destroys one of their non-character cards. At the start of the turn, a
 * hero is selected to discard their hand, and if one was selected, this card destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class ExplosionInTheLabCardController : CardController
    {
        public ExplosionInTheLabCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The in-play count includes character cards. A hero with one character card and two
            // other cards in play qualifies (3 >= 3), but only the two non-character cards can be
            // picked for the single destruction.
            base.AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => this.EachPlayerDestroysTheirCards(new LinqTurnTakerCriteria((TurnTaker tt) => tt.IsHero && tt.GetCardsWhere((Card c) => c.IsInPlay).Count<Card>() >= 3, "heroes with 3 or more cards in play"), new LinqCardCriteria((Card c) => !c.IsCharacter, (Func<string>)null, true, false), 1, null, null, null), TriggerType.DestroyCard, null);
            base.AddStartOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DiscardHandToDestroy), new TriggerType[]
            {
                TriggerType.DiscardCard,
                TriggerType.DestroyCard
            }, null);
        }

        private IEnumerator DiscardHandToDestroy(PhaseChangeAction p)
        {
            List<SelectTurnTakerDecision> storedResults = new List<SelectTurnTakerDecision>();
            IEnumerator e = base.SelectHeroToDiscardTheirHand(this.DecisionMaker, true, false, false, null, storedResults, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e, true);
                yield return null;
            }
            // The destroy step reads the stored decision. An empty result list or a null selected
            // turn taker means no hero discarded, and the card stays in play.
            if (storedResults.Count<SelectTurnTakerDecision>() > 0 && storedResults.First<SelectTurnTakerDecision>().SelectedTurnTaker != null)
            {
                e = base.DestroyCard(this.Card, false, null, null);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(e);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(e, true);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
