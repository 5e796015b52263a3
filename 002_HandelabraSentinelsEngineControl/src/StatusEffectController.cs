/*
 * Turns one status effect into predicates the engine can query for blocked damage and blocked
 * actions, and works out which turn taker the effect belongs to. The constructor reads the
 * effect's criteria once and stores their expressions. CanDealDamage and CanPerformAction then
 * only run those stored predicates. FindAssociatedTurnTaker reads the effect afresh on each call.
 */
using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class StatusEffectController
    {
		public StatusEffectController(StatusEffect statusEffect)
		{
			this.StatusEffect = statusEffect;

			// Keyed by action type; each entry lists predicates that mark a turn taker as barred
			// from that action.
			this._cannotPerformActions = new Dictionary<Type, List<Func<TurnTaker, bool>>>();
			this._cannotDealDamage = new List<Func<Card, bool>>();

			// The two type checks are independent, so an effect matching both kinds fills both
			// collections. Any other effect leaves them empty and blocks nothing.
			if (statusEffect is CannotPlayCardsStatusEffect)
			{
				var castEffect = (CannotPlayCardsStatusEffect)statusEffect;

				this._cannotPerformActions.Add(typeof(PlayCardAction), new List<Func<TurnTaker, bool>>());
				this._cannotPerformActions[typeof(PlayCardAction)].Add(castEffect.TurnTakerCriteria.GetExpression());
			}

			if (statusEffect is CannotDealDamageStatusEffect)
			{
				var castEffect = (CannotDealDamageStatusEffect)statusEffect;
				this._cannotDealDamage.Add(castEffect.SourceCriteria.GetExpression());
			}
		}

		public StatusEffect StatusEffect { get; private set; }

		private List<Func<Card, bool>> _cannotDealDamage;

		public bool CanDealDamage(Card card)
		{
			// Any matching predicate blocks the card. With no predicates, as for every effect that
			// is not a CannotDealDamage effect, the answer is true.
			foreach (var cannotDealDamageExpression in this._cannotDealDamage)
			{
				if (cannotDealDamageExpression(card))
				{
					return false;
				}
			}

			return true;
		}

		private Dictionary<Type, List<Func<TurnTaker, bool>>> _cannotPerformActions;

		public bool CanPerformAction<T>(TurnTakerController ttc) where T : GameAction
		{
			// The lookup uses the exact type argument, so asking with a subclass of PlayCardAction
			// finds no entry and returns true.
			if (this._cannotPerformActions.ContainsKey(typeof(T)))
			{
				foreach (var cannotPerformActionExpression in this._cannotPerformActions[typeof(T)])
				{
					if (cannotPerformActionExpression(ttc.TurnTaker))
					{
						return false;
					}
				}
			}

			return true;
		}
        public TurnTaker FindAssociatedTurnTaker(GameController gameController)
        {
            // A damage effect looks at its source criteria first and falls back to the target
            // criteria only when none of the source's specific card, environment or villain fields
            // is set. Within each set of criteria the order is specific card, then environment,
            // then villain.
            if (this.StatusEffect is DealDamageStatusEffect)
            {
                var castEffect = this.StatusEffect as DealDamageStatusEffect;

                if (castEffect.SourceCriteria.IsSpecificCard != null)
                {
                    return castEffect.SourceCriteria.IsSpecificCard.Owner;
                }

                else if (castEffect.SourceCriteria.IsEnvironment != null)
                {
                    return gameController.FindEnvironmentTurnTakerController().TurnTaker;
                }

                else if (castEffect.SourceCriteria.IsVillain != null)
                {
                    return gameController.FindVillainTurnTakerController().TurnTaker;
                }

                if (castEffect.TargetCriteria.IsSpecificCard != null)
                {
                    return castEffect.TargetCriteria.IsSpecificCard.Owner;
                }

                else if (castEffect.TargetCriteria.IsEnvironment != null)
                {
                    return gameController.FindEnvironmentTurnTakerController().TurnTaker;
                }

                else if (castEffect.TargetCriteria.IsVillain != null)
                {
                    return gameController.FindVillainTurnTakerController().TurnTaker;
                }
            }
            else if (this.StatusEffect is PlayCardStatusEffect)
            {
                var castEffect = this.StatusEffect as PlayCardStatusEffect;

                if (castEffect.TurnTakerCriteria.IsSpecificTurnTaker != null)
                {
                    return castEffect.TurnTakerCriteria.IsSpecificTurnTaker;
                }

                else if (castEffect.TurnTakerCriteria.IsEnvironment != null)
                {
                    return gameController.FindEnvironmentTurnTakerController().TurnTaker;
                }

                else if (castEffect.TurnTakerCriteria.IsVillain != null)
                {
                    return gameController.FindVillainTurnTakerController().TurnTaker;
                }
            }
            else if (this.StatusEffect is PhaseChangeStatusEffect)
            {
                var castEffect = this.StatusEffect as PhaseChangeStatusEffect;

                // TurnPhaseCriteria is checked before ToTurnPhaseCriteria, so its turn taker wins
                // when both are set.
                if (castEffect.TurnPhaseCriteria.TurnTaker != null)
                {
                    return castEffect.TurnPhaseCriteria.TurnTaker;
                }

                if (castEffect.ToTurnPhaseCriteria.TurnTaker != null)
                {
                    return castEffect.ToTurnPhaseCriteria.TurnTaker;
                }
            }

            // Reached when no branch returned, such as a damage effect with none of its six
            // criteria fields set, or any other effect type. The owner of the card that created
            // the effect is used.
            return this.StatusEffect.CardSource.Owner;
        }
    }
}
