/*
 * Holds a status effect that makes a damage source deal damage after a given hero next uses a
 * power. The constructor sets its timing to After. The base constructor has already created empty
 * criteria at that point. The class only stores these values, merges another effect of its own
 * type by adding the damage amounts, and builds the player-facing description.
 */
using System;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class DealDamageAfterUsePowerStatusEffect : UsePowerStatusEffect
	{
		public DealDamageAfterUsePowerStatusEffect(HeroTurnTaker hero, Card damageSource, Card target, int amount, DamageType damageType, int? numberOfTargets, bool isIrreducible)
		{
			Hero = hero;
			DamageSource = damageSource;
			Target = target;
			Amount = amount;
			DamageType = damageType;
			NumberOfTargets = numberOfTargets;
			IsIrreducible = isIrreducible;
			this.BeforeOrAfter = BeforeOrAfter.After;
		}

		public HeroTurnTaker Hero {
			get;
			private set;
		}

		public Card DamageSource
		{
			get;
			private set;
		}

		public Card Target
		{
			get;
			private set;
		}

		public Int32 Amount
		{
			get;
			private set;
		}

		public DamageType DamageType
		{
			get;
			private set;
		}

		/// <summary>
		/// Null means "all targets" in ToString. It is ignored there whenever Target is set.
		/// </summary>
		public Int32? NumberOfTargets
		{
			get;
			private set;
		}

		public Boolean IsIrreducible
		{
			get;
			private set;
		}

		/// <summary>
		/// Only Amount is merged; the incoming effect's source, target, type and other fields are
		/// dropped. For example, 2 combined with 1 gives 3. Effects of any other type leave this
		/// one unchanged.
		/// </summary>
		public override void CombineWithStatusEffect(StatusEffect se)
		{
			if (se is DealDamageAfterUsePowerStatusEffect)
			{
				DealDamageAfterUsePowerStatusEffect dealDamageAfterUsePowerStatusEffect = se as DealDamageAfterUsePowerStatusEffect;
				Amount += dealDamageAfterUsePowerStatusEffect.Amount;
			}
		}

		public override String ToString()
		{
			string result = "The next time " + Hero.Name + " uses a power, ";
			// When the source is the hero's own character card, the text says "they deal" instead
			// of naming the card.
			if (Hero.CharacterCard == DamageSource)
			{
				result += "they deal ";
			}
			else
			{
				result = result + DamageSource.Title + " deals ";
			}
			// A specific Target wins over NumberOfTargets. With no Target and NumberOfTargets 2,
			// this adds "2 targets ".
			if (Target != null)
			{
				result += Target.Title + " ";
			}
			else if (NumberOfTargets.HasValue)
			{
				if (NumberOfTargets.Value == 1)
				{
					result += "1 target ";
				}
				else
				{
					result = result + NumberOfTargets.Value + " targets ";
				}
			}
			else
			{
				result += "all targets ";
			}
			// Example: "The next time X uses a power, they deal 1 target 3 Melee damage."
			result = result + Amount + " " + DamageType + " damage.";
			return result;
		}
	}
}
