/*
 * Plays a single attack: the villain target with the lowest HP deals H-2 infernal damage to the
 * hero target with the lowest HP. With H at 5 the hit is 3.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class DeathsGraspCardController : CardController
	{
		public DeathsGraspCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
			//The lowest HP villain target deals the hero target with the lowest HP H-2 infernal damage.
			IEnumerator coroutine = DealDamageToLowestHP(null, 1, (Card c) => c.IsHero, H - 2, DamageType.Infernal, false, false, null, 1, new TargetInfo(HighestLowestHP.LowestHP, 1, 1, c => c.IsVillain), null);
			// The card's play is held here until the damage has fully resolved, whichever
			// coroutine mode is active.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
		}
	}
}
