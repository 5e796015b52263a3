/*
 * Defines a trigger on damage actions that always fires before the damage, since the base
 * constructor gets TriggerTiming.Before. It also carries the set of damage types a response may
 * switch to.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller
{
	public class ChangeDamageTypeTrigger : Trigger<DealDamageAction>
	{
		public IEnumerable<DamageType> PossibleDamageTypes { get; set; }
		public ChangeDamageTypeTrigger(GameController gameController, Func<DealDamageAction, bool> criteria, Func<DealDamageAction, IEnumerator> response, IEnumerable<TriggerType> types, IEnumerable<DamageType> possibleDamageTypes, CardSource cardSource, IEnumerable<ActionDescription> actionDescriptions = null, bool isConditional = false, bool requireActionSuccess = true) : base(gameController, criteria, response, types, TriggerTiming.Before, cardSource, actionDescriptions, isConditional, requireActionSuccess, null)
		{
			// A null list means no restriction, and the full DamageType enumeration is used
			// instead. So PossibleDamageTypes is never left null by this constructor.
			if (possibleDamageTypes != null)
			{
				this.PossibleDamageTypes = possibleDamageTypes;
				return;
			}
			this.PossibleDamageTypes = GenericEnumerationExtensions.GetEnumerable<DamageType>();
		}
	}
}
