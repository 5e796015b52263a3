/*
 * Serves as the base for status effects keyed to a power being used. Its constructor gives each
 * instance its own new turn-taker and use-power criteria objects, which only this class can
 * replace.
 */
using System;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public abstract class UsePowerStatusEffect : StatusEffect
	{
		public UsePowerStatusEffect()
		{
			this.TurnTakerCriteria = new TurnTakerCriteria();
			this.UsePowerCriteria = new UsePowerCriteria();
		}

		public TurnTakerCriteria TurnTakerCriteria { 
			get; 
			private set; 
		}

		public UsePowerCriteria UsePowerCriteria {
			get;
			private set;
		}
	}
}
