/*
 * Pairs a hero's controller with the index of one incapacitated ability, and looks that ability's
 * text up from the hero's character card each time Description is read.
 */
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public class IncapacitatedAbility
	{
		public int AbilityIndex { get; private set; }

		public IncapacitatedAbility(HeroTurnTakerController hero, int abilityIndex)
		{
			HeroTurnTakerController = hero;
			AbilityIndex = abilityIndex;
		}

		public string Description { 
			get{
				return HeroTurnTakerController.CharacterCard.GetIncapacitatedAbilityDescription(this.AbilityIndex);
			} 
		}

		public HeroTurnTakerController HeroTurnTakerController { get; private set; }
	}
}
