/*
 * Describes a use-power status effect that holds an extra-use Amount, naming either the matched
 * turn taker or a specific card's power.
 */
using System;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class IncreasePowerNumberOfUsesStatusEffect : UsePowerStatusEffect
	{
		public IncreasePowerNumberOfUsesStatusEffect(int amount)
		{
			Amount = amount;
		}
		public int Amount{ get; private set; }
		public override string ToString()
		{
			// The text says "an extra time" whatever value Amount holds.
			string text = string.Format("{0} may use a power an extra time this turn.", new object[]
			{
				TurnTakerCriteria.ToString()
			});
			if (UsePowerCriteria.IsSpecificCard != null && UsePowerCriteria.IsSpecificCard.Definition.Body != null && UsePowerCriteria.IsSpecificCard.Definition.Body.FirstOrDefault() != null)
			{
				text = string.Format("{0} may be used an additional time this turn.", UsePowerCriteria.IsSpecificCard.Definition.Body.FirstOrDefault());
			}
			return text;
		}
	}
}
