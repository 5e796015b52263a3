/*
 * Plays a single attack: the villain target with the highest HP deals H-1 fire damage to the hero
 * target with the highest HP. For example, with H at 4 the hit is 3.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class BlastOfFlameCardController : CardController
	{
		public BlastOfFlameCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
			//The highest HP villain target deals the hero target with the highest HP H-1 fire damage.
			IEnumerator coroutine = DealDamageToHighestHP(null, 1, (Card c) => c.IsHero, H - 1, DamageType.Fire, false, false, null, 1, null, new TargetInfo(HighestLowestHP.HighestHP, 1, 1, c => c.IsVillain));
			// Waiting in either coroutine mode keeps the play from ending before the damage
			// resolves.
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
