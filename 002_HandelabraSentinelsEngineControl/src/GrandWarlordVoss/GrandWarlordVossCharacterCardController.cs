/*
 * Drives a villain character card whose two sides react to how many minion cards are in play.
 * AddSideTriggers registers a different trigger set for each side. On both sides, damage to this
 * card shrinks per minion, and a start-of-turn check flips the card. The front flips when no
 * minions remain and ends the game at ten or more. The back flips again at two or more and deals
 * end-of-turn damage. Every response runs its inner coroutine through the same Unity-or-exhaust
 * branch, so both engine modes see the same order of effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GrandWarlordVossCharacterCardController : VillainCharacterCardController
    {
        public GrandWarlordVossCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Counts every card, of any owner, that is a minion and in play. It is recomputed on each
        /// read, so a trigger condition and its response can see different counts if minions change
        /// in between.
        /// </summary>
        private int NumberOfMinionsInPlay
        {
            get
            {
                return this.GameController.FindCardsWhere((Card c) => c.IsMinion && c.IsInPlay, true).Count();
            }
        }

        public override void AddSideTriggers()
        {
            // The card's current side picks which triggers are registered, so each side gets its
            // own set.
            if (!this.Card.IsFlipped)
            {
                base.AddSideTrigger(base.AddStartOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(StartOfTurnResponse), new TriggerType[]
                {
                    TriggerType.FlipCard,
                    TriggerType.GameOver

                } , null));

                // The condition skips the trigger at zero minions, so the response never reduces
                // by zero.
                base.AddSideTrigger(base.AddTrigger<DealDamageAction>((DealDamageAction d) => d.Target == this.Card && this.NumberOfMinionsInPlay > 0,
                    new Func<DealDamageAction, IEnumerator>(this.DealDamageResponse), TriggerType.ReduceDamage, TriggerTiming.Before));

                if (this.GameController.Game.IsAdvanced)
                {
                    // Advanced front side: damage whose source is a hero character card is reduced
                    // by 1.
                    this.AddSideTrigger(this.AddReduceDamageTrigger((DealDamageAction d) => d.DamageSource.IsHero && d.DamageSource.IsCharacter, 1));
                }
            }
            else
            {
                base.AddSideTrigger(this.AddStartOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.FlippedStartOfTurnResponse), TriggerType.FlipCard));

                base.AddSideTrigger(this.AddTrigger<DealDamageAction>((DealDamageAction d) => d.Target == this.Card && this.NumberOfMinionsInPlay > 0,
                  new Func<DealDamageAction, IEnumerator>(this.FlippedDealDamageResponse), TriggerType.ReduceDamage, TriggerTiming.Before));

                base.AddSideTrigger(base.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.FlippedEndOfTurnResponse), TriggerType.DealDamage));

                if (this.GameController.Game.IsAdvanced)
                {
                    // Advanced back side adds a second end-of-turn trigger that runs
                    // PlayTheTopCardOfTheVillainDeckResponse.
                    this.AddSideTrigger(AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.PlayTheTopCardOfTheVillainDeckResponse), TriggerType.PlayCard));
                }
            }

            // Registered outside the side branch, so both sides carry the defeat-on-destroy
            // triggers.
            this.AddDefeatedIfDestroyedTriggers(false);
        }

        /// <summary>
        /// Entering play runs no effect: the coroutine yields once and ends.
        /// </summary>
        public override IEnumerator Play()
        {
            yield return null;
            yield break;
        }

        private IEnumerator DealDamageResponse(DealDamageAction dealDamage) {
            // The front side reduces by two per minion, e.g. three minions cut incoming damage by
            // 6.
            IEnumerator reduce = ReduceDamage(dealDamage, NumberOfMinionsInPlay * 2);
            // With Unity coroutines the engine schedules the reduction; otherwise it is run to
            // completion at once, then a single null is yielded.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(reduce);
            } else {
                base.GameController.ExhaustCoroutine(reduce);
                yield return null;
            }
            yield break;
        }
        private IEnumerator FlippedDealDamageResponse(DealDamageAction dealDamage) {
            // The back side reduces by only one per minion, so three minions cut damage by 3.
            IEnumerator reduce = ReduceDamage(dealDamage, NumberOfMinionsInPlay);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(reduce);
            } else {
                base.GameController.ExhaustCoroutine(reduce);
                yield return null;
            }
            yield break;
        }

        private IEnumerator FlippedEndOfTurnResponse(PhaseChangeAction phaseChange) {
            // Both amounts come from H: with H of 4, three highest-HP hero targets take 1 energy
            // and two lowest-HP hero targets take 1 fire.
            IEnumerator damageHighest = DealDamageToHighestHP(this.Card, 1, (Card c) => c.IsHero, this.GameController.Game.H - 1, DamageType.Energy);
            IEnumerator damageLowest = DealDamageToLowestHP(this.Card, 1, (Card c) => c.IsHero, this.GameController.Game.H - 2, DamageType.Fire);
            if (base.UseUnityCoroutines)
            {
                // Highest-HP damage always resolves before lowest-HP damage, in both coroutine
                // modes.
                yield return base.GameController.StartCoroutine(damageHighest);
                yield return base.GameController.StartCoroutine(damageLowest);   
            } else {
                base.GameController.ExhaustCoroutine(damageHighest);
                base.GameController.ExhaustCoroutine(damageLowest);   
                yield return null; 
            }
            yield break;
        }

        private IEnumerator FlippedStartOfTurnResponse(PhaseChangeAction phaseChange) {
            int minionCount = NumberOfMinionsInPlay;
            // The back side flips at two or more minions; at zero or one it stays flipped.
            if (minionCount >= 2)
            {
                IEnumerator flipcardE = FlipCard(this);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(flipcardE);
                } else {
                    base.GameController.ExhaustCoroutine(flipcardE);
                    yield return null;
                }
            }
            
            yield break;
        }

        private IEnumerator StartOfTurnResponse(PhaseChangeAction phaseChange) {
            // The count is read once, so the zero and ten-or-more branches are exclusive; from one
            // to nine minions nothing happens.
            int minionCount = NumberOfMinionsInPlay;
            if (minionCount == 0)
            {
                IEnumerator flipcardE = FlipCard(this);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(flipcardE);
                } else {
                    base.GameController.ExhaustCoroutine(flipcardE);
                    yield return null;
                }
            }
            else if (minionCount >= 10) {
                string defeatString = "The planet has been overrun by the Thorathian Army. Game over.";
                // Ends the game at once as an alternate defeat carrying this message.
                IEnumerator gameOverE = this.GameOver(EndingResult.AlternateDefeat, defeatString);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(gameOverE);
                } else {
                    base.GameController.ExhaustCoroutine(gameOverE);
                    yield return null;
                }
            }
            
            yield break;
        }
    }
}
