/*
 * Describes a status effect that lets a turn taker use a power a set number of extra times this
 * turn, timed before the use-power phase.
 */
using System;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class AllowSetNumberOfPowerUseStatusEffect : PhaseChangeStatusEffect
	{
		public AllowSetNumberOfPowerUseStatusEffect(int amount)
		{
			// Both criteria start empty; ToString reads them unguarded, so they stay non-null.
			TurnTakerCriteria = new TurnTakerCriteria();
			UsePowerCriteria = new UsePowerCriteria();

			Amount = amount;
			FromTurnPhaseCriteria.Phase = Phase.UsePower;
			BeforeOrAfter = BeforeOrAfter.Before;
		}
		
		public TurnTakerCriteria TurnTakerCriteria { get; private set; }
		public UsePowerCriteria UsePowerCriteria { get; private set; }
		public int Amount { get; private set; }

		public override string ToString()
		{
			// Amount 1 gives "1 extra time"; Amount 2 gives "2 extra times".
			string text = Amount == 1 ? "time" : "times";
			string text2 = string.Format("{0} may use a power " + Amount + " extra " + text + " this turn.", TurnTakerCriteria.ToString());
			// When a specific card with body text is set, its first body entry replaces the turn
			// taker in the message.
			if (UsePowerCriteria.IsSpecificCard != null && UsePowerCriteria.IsSpecificCard.Definition.Body != null && UsePowerCriteria.IsSpecificCard.Definition.Body.FirstOrDefault() != null)
			{
				text2 = string.Format("{0} may be used " + Amount + " " + text + " this turn.", UsePowerCriteria.IsSpecificCard.Definition.Body.FirstOrDefault());
			}
			return text2;
		}
	}
}
