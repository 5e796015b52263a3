using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
	public class CrampedQuartersCombatCardController : CardController
	{
		public CrampedQuartersCombatCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		/// <summary>
		/// Both triggers match every damage action, hero or villain. They apply together, so a 2
		/// fire hit lands as 3 melee.
		/// </summary>
		public override void AddTriggers()
		{
			// Change the damage type of damage dealt to melee.
            AddChangeDamageTypeTrigger((DealDamageAction dealDamage) => true, DamageType.Melee);

			// Increase damage dealt by 1.
            AddIncreaseDamageTrigger((DealDamageAction dealDamage) => true, 1);
	
			// At the start of the environment turn, this card is destroyed.
			AddStartOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}
	}
}
