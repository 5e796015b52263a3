/*
 * At the end of this card's own turn, it builds two damage actions of H minus 2 each, one Fire and
 * one Infernal, and hands both to the base helper for multiple damage instances with a filter that
 * limits them to hero cards.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    public class CursedAcolyteCardController : CardController
    {

        public CursedAcolyteCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }


        public override void AddTriggers()
        {

            //At the end of this card's turn, deal 1 hero target {H - 2} Fire and {H - 2} {InfernalDamage} damage.
            this.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => this.DealMuchDamageResponse(p), TriggerType.DealDamage, null);

        }

        /// <summary>
        /// Both actions are built with no target. The c.IsHero filter passed to the helper decides
        /// who can be hit. With H = 4, each instance is 2, so 4 in total. With H = 2, each instance
        /// is 0.
        /// </summary>
        private IEnumerator DealMuchDamageResponse(PhaseChangeAction action)
        {
            List<DealDamageAction> info = new List<DealDamageAction>();
            info.Add(new DealDamageAction(GetCardSource(), Card,  null, this.H - 2, DamageType.Fire));
            info.Add(new DealDamageAction(GetCardSource(), Card, null, this.H - 2, DamageType.Infernal));
            IEnumerator messageCoroutine = base.DealMultipleInstancesOfDamage(info,(Card c) => c.IsHero);
            // Under Unity the helper coroutine is started and awaited. Otherwise ExhaustCoroutine
            // runs it to completion right away, and the method yields one null.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(messageCoroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(messageCoroutine);
                yield return null;
            }
        }


    }
}
