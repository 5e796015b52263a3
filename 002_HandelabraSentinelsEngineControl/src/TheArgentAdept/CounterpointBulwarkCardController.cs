/*
 * A song card. Its perform ability lets the decision maker pick up to two different targets in
 * play, one at a time, and gives each a status effect that reduces damage dealt to it by 1. Both
 * the start of the owner's next turn and the target leaving play are set as end conditions for
 * each effect. Its accompany ability lets one player draw a card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class CounterpointBulwarkCardController : SongCardController
    {

        public CounterpointBulwarkCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivatePerform()
        {

            //Until the start of your next turn, reduce damage dealt to up to 2 selected targets by 1.
            var selectedTargets = new List<Card>();
            // The loop runs two rounds at most. selectedTargets lives outside the loop, so the
            // filter removes earlier picks. For example, picking A in round one makes A
            // unavailable in round two.
            for (int i = 0; i < 2; i++)
            {
                //select a card
                var storedResults = new List<SelectCardDecision>();
                IEnumerator coroutine = base.SelectCard(this.DecisionMaker, SelectionType.SelectTargetFriendly, (Card c) => c.IsInPlayAndNotUnderCard && c.IsTarget && !selectedTargets.Contains(c),
                    storedResults, true);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                // GetSelectedCard returns null when nothing was chosen. The else branch then
                // breaks, so declining the first pick also skips the second.
                Card target = base.GetSelectedCard(storedResults);
                if (target != null)
                {
                    selectedTargets.Add(target);
                    // A new effect is created for each pick, so each of the two targets gets its
                    // own reduction of 1.
                    ReduceDamageStatusEffect effect = new ReduceDamageStatusEffect(1);
                    // TargetCriteria ties the reduction to damage dealt to this card, from any
                    // source.
                    effect.TargetCriteria.IsSpecificCard = target;
                    // Both end conditions are attached: the start of the owner's next turn, and
                    // this target leaving play.
                    effect.UntilStartOfNextTurn(this.TurnTaker);
                    effect.UntilCardLeavesPlay(target);


                    //add the status effect
                    IEnumerator coroutine2 = base.AddStatusEffect(effect, true);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine2);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine2);
                        yield return null;
                    }
                }
                else
                {
                    break;
                }
            }
           
            


        }

        /// <summary>
        /// The owner's hero turn taker controller makes the selection, and the chosen player may
        /// draw one card.
        /// </summary>
        public override IEnumerator ActivateAccompany()
        {
            //One player may draw a card.
            IEnumerator coroutine = base.SelectHeroToDrawCard(this.HeroTurnTakerController);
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

    }




}
