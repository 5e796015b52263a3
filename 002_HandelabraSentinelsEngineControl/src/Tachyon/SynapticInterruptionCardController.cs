/*
 * Keeps a card in play that reacts before 3 or more damage would hit the hero's character card.
 * The player may redirect that damage to another target, and if a target was picked this card
 * destroys itself. AddTriggers registers the trigger and RedirectAndDestroyResponse resolves it.
 * IsActionConditionForRedirect answers true for increase and reduce damage actions.
 */
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class SynapticInterruptionCardController : CardController
    {
        public SynapticInterruptionCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController)
        {

        }

        public override bool IsActionConditionForRedirect(GameAction action)
        {
            return action is IncreaseDamageAction || action is ReduceDamageAction;
        }

        public override void AddTriggers()
        {
            // Damage of 2 does not trigger this; 3 or more does, before the damage is dealt.
            base.AddTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard
                                                                && dealDamage.Amount >= 3,
                             RedirectAndDestroyResponse, TriggerType.RedirectDamage, TriggerTiming.Before,
                             ActionDescription.Unspecified, false, true, true);
        }

        private IEnumerator RedirectAndDestroyResponse(DealDamageAction dealDamageAction)
        {
            // Collects the selection decisions so the code below can tell whether a target was
            // actually chosen.
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();

            IEnumerator e = SelectTargetAndRedirectDamage(dealDamageAction,
                                                          optional: true,
                                                          storedResults: storedResults);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }

            // Declining the optional redirect leaves no completed decision with a card, so this
            // card stays in play; choosing a target destroys it.
            if (storedResults.Any((SelectCardDecision d) => d.Completed && d.SelectedCard != null))
            {
                e = DestroyCard(Card, false);

                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }
    }
}
