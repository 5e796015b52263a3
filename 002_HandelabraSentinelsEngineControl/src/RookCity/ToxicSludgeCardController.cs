/*
 * At the end of its owner's turn, deals toxic damage from this card to targets in two hit-point
 * bands; at the start of that turn, each player may discard a card, and the number of discards
 * sets how many environment cards are to be destroyed. The discard decisions are gathered into a
 * list during the first step, and the count is taken from it only after every discard has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.RookCity;
using RookCity = Handelabra.Sentinels.Engine.Controller.RookCity;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
	public class ToxicSludgeCardController : CardController
    {
        public ToxicSludgeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DealDamageTwiceResponse), TriggerType.DealDamage, null);
            this.AddStartOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DiscardToDestroyResponse), new TriggerType[]
            {
                TriggerType.DiscardCard,
                TriggerType.DestroyCard
            }, null);
        }

        private IEnumerator DealDamageTwiceResponse(PhaseChangeAction action)
        {
            // First pass: 2 toxic damage to targets with at least 5 hit points.
            IEnumerator damageEnumerator = base.DealDamage(base.Card, (Card c) => c.HitPoints.Value >= 5, 2, DamageType.Toxic, false, false, null, null, null, false, null, null);
            // Second pass: 3 toxic damage to targets with at least 10 hit points, started only
            // after the first pass finishes.
            IEnumerator damageEnumerator2 = base.DealDamage(base.Card, (Card c) => c.HitPoints.Value >= 10, 3, DamageType.Toxic, false, false, null, null, null, false, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damageEnumerator);
                yield return base.GameController.StartCoroutine(damageEnumerator2);
                // The early break keeps the Unity path from also running the exhausting code
                // below.
                yield break;
            }
            base.GameController.ExhaustCoroutine(damageEnumerator);
            base.GameController.ExhaustCoroutine(damageEnumerator2);
            yield return null;
        }

        private IEnumerator DiscardToDestroyResponse(PhaseChangeAction phaseChange)
        {
            // Holds each player's discard decision so they can be counted once all discards end.
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // The 0 and 1 bounds let each player skip or discard one card.
            IEnumerator discardEnumerator = base.EachPlayerDiscardsCards(0, 1, storedResults, true, null, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(discardEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(discardEnumerator);
                yield return null;
            }
            //destroy environment cards equal to the number of cards discarded
            int num = (from d in storedResults
                where d.Completed && d.SelectedCard != null
                select d).Count<SelectCardDecision>();
            // Only completed decisions with a chosen card count; three players of whom two discard
            // give num = 2, and zero discards skip destruction.
            if (num > 0)
            {
                // The discard enumerator variable is reused; num is passed as the number of
                // environment cards the decision maker is asked to destroy.
                discardEnumerator = base.SelectAndDestroyCards(base.DecisionMaker, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment"), new int?(num), false, new int?(0), null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(discardEnumerator);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(discardEnumerator);
                    yield return null;
                }
            }
            yield break;
        }
	}
}
