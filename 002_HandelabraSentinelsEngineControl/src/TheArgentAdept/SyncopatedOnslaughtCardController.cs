/*
 * A song card. Its perform ability lets the decision maker pick up to two different targets in
 * play and gives each a status effect that adds 1 to the damage it deals. Both the start of the
 * owner's next turn and the target leaving play are set as end conditions for each effect. Its
 * accompany ability has the owner's hero deal 1 Sonic damage to a chosen target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class SyncopatedOnslaughtCardController : SongCardController
    {

        public SyncopatedOnslaughtCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivatePerform()
        {

            //Until the start of your next turn, up to 2 selected targets deal 1 additional damage.
            var selectedTargets = new List<Card>();
            // The loop runs two rounds at most. selectedTargets lives outside the loop, so a
            // target chosen in round one is filtered out of round two.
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

                // A null result means the pick was declined. The else branch then breaks, so no
                // second pick is offered.
                Card target = base.GetSelectedCard(storedResults);
                if (target != null)
                {
                    selectedTargets.Add(target);
                    // A new effect is created for each pick, so each chosen target gets its own
                    // increase of 1.
                    IncreaseDamageStatusEffect effect = new IncreaseDamageStatusEffect(1);
                    // SourceCriteria ties the increase to damage this card deals, not damage it
                    // takes. For example, a 2-damage hit from it becomes 3.
                    effect.SourceCriteria.IsSpecificCard = target;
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
        /// The damage comes from the owner's hero character card, and the target is chosen through
        /// the selection helper.
        /// </summary>
        public override IEnumerator ActivateAccompany()
        {

            //Your hero deals 1 {Sonic} damage to a target.
            IEnumerator coroutine = base.SelectTargetAndDealDamage(this.CharacterCard, 1, DamageType.Sonic);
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
