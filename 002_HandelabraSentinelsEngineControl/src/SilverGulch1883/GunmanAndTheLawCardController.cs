/*
 * Card controller for a gunman card, whose target filter, damage amount and optional number of
 * targets come from subclasses such as CyrusHayesCardController. Playing the card does nothing
 * itself. Its triggers reduce damage dealt to it by the number of cover cards in play and not
 * under a card. At the end of its owner's turn, it deals projectile damage either to a set number
 * of matching targets through DealDamageToLowestHP or to every matching target. The constructor
 * also adds a display string counting cover cards in play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
	public class GunmanAndTheLawCardController : CardController
    {
        public Func<Card, bool> TargetCriteria;
        public int Amount;
        /// <summary>
        /// When null, the end-of-turn damage goes to all matching targets instead of a fixed
        /// number.
        /// </summary>
        public int? NumberOfTargets;

        public GunmanAndTheLawCardController(Card card, TurnTakerController turnTakerController, Func<Card, bool> targetCriteria, int amount, int? numberOfTargets)
            : base(card, turnTakerController)
        {
            TargetCriteria = targetCriteria;
            Amount = amount;
            NumberOfTargets = numberOfTargets;

            // How many covers are in play?
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(c => c.IsCover, "cover", true, false));
        }

        public override IEnumerator Play()
        {
 	        yield return null;
        }

        public override void AddTriggers()
        {
            // Reduce damage dealt to this card by the number of covers in play.
            AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.Card, (DealDamageAction dealDamage) => GetNumberOfCoverCardsInPlay());

            AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction phaseChange) => DealDamageResponse(phaseChange), TriggerType.DealDamage);
        }
        
        public IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator routine = null;
            if (NumberOfTargets.HasValue)
            {
                // With CyrusHayesCardController's values, this deals 3 projectile damage through
                // DealDamageToLowestHP to 2 non-environment targets.
                routine = DealDamageToLowestHP(Card, 1, TargetCriteria, Amount, DamageType.Projectile, numberOfTargets: NumberOfTargets.Value);
            }
            else
            {
                routine = DealDamage(Card, TargetCriteria, Amount, DamageType.Projectile);
            }

            // Under Unity the routine is run as a coroutine. Otherwise it is run to completion
            // synchronously before this iterator yields.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(routine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(routine);
                yield return null;
            }
        }

        private int GetNumberOfCoverCardsInPlay()
        {
            // This count includes only covers in play and not under a card, while the
            // constructor's display string uses its own criteria.
            return this.GameController.FindCardsWhere(c => c.IsCover && c.IsInPlayAndNotUnderCard).Count();
        }
    }
}
