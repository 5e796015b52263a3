/*
 * Turns one status effect into restriction checks: the constructor looks at the effect's concrete
 * type and stores predicates built from its criteria, and the two query methods run those
 * predicates. A card-play restriction is filed under PlayCardAction, and a damage restriction goes
 * into a flat list. An effect of any other type leaves both collections empty, so every query
 * returns true.
 */
using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine
{
    public class StatusEffectController
    {
        private List<Func<Card, bool>> _cannotDealDamage;
        private Dictionary<Type, List<Func<TurnTaker, bool>>> _cannotPerformActions;

        public StatusEffectController(StatusEffect statusEffect)
        {
            StatusEffect = statusEffect;

            _cannotPerformActions = new Dictionary<Type, List<Func<TurnTaker, bool>>>();
            _cannotDealDamage = new List<Func<Card, bool>>();

            if (statusEffect is CannotPlayCardsStatusEffect)
            {
                var ecseffect = (CannotPlayCardsStatusEffect)statusEffect;
                // The entry is keyed by action type so that CanPerformAction<T> only runs the
                // predicates for T.
                _cannotPerformActions.Add(typeof(PlayCardAction), new List<Func<TurnTaker, bool>>());
                _cannotPerformActions[typeof(PlayCardAction)].Add(ecseffect.TurnTakerCriteria.GetExpression());
            }

            if (statusEffect is CannotDealDamageStatusEffect)
            {
                var ecseffect = (CannotDealDamageStatusEffect)statusEffect;
                _cannotDealDamage.Add(ecseffect.SourceCriteria.GetExpression());
            }
        }

        public StatusEffect StatusEffect { get; private set; }

        public bool CanDealDamage(Card card)
        {
            foreach (var func in _cannotDealDamage)
            {
                // One matching predicate is enough to block the card.
                if (func(card))
                {
                    return false;
                }
            }
            return true;
        }

        public bool CanPerformAction<T>(TurnTakerController ttc) where T : GameAction
        {
            // An action type with no entry is never restricted by this effect.
            if (_cannotPerformActions.ContainsKey(typeof(T)))
            {
                foreach (var func in _cannotPerformActions[typeof(T)])
                {
                    if (func(ttc.TurnTaker))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
