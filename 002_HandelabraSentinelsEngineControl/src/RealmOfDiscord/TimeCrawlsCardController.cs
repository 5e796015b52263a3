/*
 * A distortion with two ongoing effects. A hero who played one of their own cards during their own
 * play phase this turn has their use-power phase prevented. Damage dealt by villain targets is
 * reduced by 1. The phase check reads the game journal when each use-power phase begins.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class TimeCrawlsCardController : DistortionCardController
    {
        public TimeCrawlsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Heroes that played a card during their play phase this turn skip their use power phase
            AddTrigger((PhaseChangeAction p) => p.ToPhase.IsUsePower && DidHeroPlayCardDuringCardPhaseThisTurn(p.ToPhase.TurnTaker), this.SkipUsePowerPhaseResponse, TriggerType.SkipPhase, TriggerTiming.Before);
            // Reduce damage dealt by villain targets by 1
            AddReduceDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsVillain && dd.DamageSource.IsTarget, 1);
        }

        /// <summary>
        /// The trigger fires Before the phase change, so the use-power phase is blocked before any
        /// power can be used.
        /// </summary>
        private IEnumerator SkipUsePowerPhaseResponse(PhaseChangeAction p)
        {
            IEnumerator coroutine = PreventPhaseAction(p.ToPhase, false);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
            }

            yield break;
        }

        /// <summary>
        /// A play counts only when all three conditions hold: the card is owned by tt, it was
        /// played during tt's turn, and that phase was a play-card phase. Plays made by powers, or
        /// during another player's turn, do not count. Non-hero turn takers always give false.
        /// </summary>
        private bool DidHeroPlayCardDuringCardPhaseThisTurn(TurnTaker tt)
        {
            return tt.IsHero && Journal.PlayCardEntriesThisTurn().Any((PlayCardJournalEntry p) => p.CardPlayed.Owner == tt && p.TurnPhase.TurnTaker == tt && p.TurnPhase.IsPlayCard);
        }
    }
}
