/*
 * Plays in two ordered steps. First a hero-side choice destroys H-1 equipment cards; the criteria
 * check only IsEquipment, not ownership. Then the highest-HP villain target deals H-2 fire damage
 * to every hero target.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class MassOverheatingCardController : CardController
	{
		public MassOverheatingCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
			//Destroy H-1 equipment cards.
			IEnumerator coroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsEquipment, "equipment", true, false), H - 1, false);
			// Destruction must finish before the damage starts. With H at 4, three equipment cards
			// are chosen here, and each hero target then takes 2 fire.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			//The highest HP villain target deals each hero target H-2 fire damage.
			coroutine = DealDamage(null, (Card c) => c.IsHero, H - 2, DamageType.Fire, false, false, null, null, null, false, null, new TargetInfo(HighestLowestHP.HighestHP, 1, 1, c => c.IsVillain));
			// Every hero target is hit, whether or not it lost equipment above.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			yield break;
		}
	}
}
