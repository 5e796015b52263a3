using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class DiplomaticEnvoyCardController : CardController
	{
		public DiplomaticEnvoyCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController)
		{
        }

        public override void AddTriggers()
        {
            //"At the end on {MissInformation}'s turn, she deals the hero target with the highest HP 2 melee damage and another, different hero target with the highest HP 2 energy damage."
            base.AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(DealMultipleTargetsMultipleDamageResponse), TriggerType.DealDamage, 
                null);
        }
        
        /// <summary>
        /// Targets start null and are filled in later. List order makes melee the first instance
        /// and energy the second, and each goes to a different target.
        /// </summary>
        private IEnumerator DealMultipleTargetsMultipleDamageResponse(PhaseChangeAction action)
        {
            List<DealDamageAction> damageInfo = new List<DealDamageAction>();
            damageInfo.Add(new DealDamageAction(GetCardSource(), this.Card, null, 2, DamageType.Melee));
            damageInfo.Add(new DealDamageAction(GetCardSource(), this.Card, null, 2, DamageType.Energy));
            
            //- (H-2) hero targets
            //- deal 1 target 2 melee damage and a different target 2 energy damage.
            int min = 1;
            // With H of 5 this allows 1 to 3 hero targets.
            int max = H - 2;
            // The damage predicate reads this list when damage is dealt, so the highest-HP search
            // must finish first. If the list stays empty, every card fails the predicate.
            List<Card> storedResults = new List<Card>();

            //Find the list of target(s) with highest HP
            IEnumerator coroutine = this.FindTargetsWithHighestHitPoints(
                min, 
                max, 
                (Card c) => c.IsHero, 
                storedResults,
                null,
                damageInfo);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            
            //Make the appropriate number of damage actions
            coroutine = this.DealMultipleInstancesOfDamage(
                damageInfo,
                (Card c) => storedResults.Contains(c));
            
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
