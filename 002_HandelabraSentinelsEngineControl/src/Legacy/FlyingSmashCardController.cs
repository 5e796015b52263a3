/*
 * When played, targets are selected and take melee damage from this hero's character card; the
 * step runs either as a Unity coroutine or to completion synchronously.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
	public class FlyingSmashCardController : CardController
	{
		public FlyingSmashCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			IEnumerator dealDamage = base.SelectTargetsAndDealDamage(base.CharacterCard, 3, DamageType.Melee, 3, false, new int?(0), false, false, false, null, null, null, null, null, false, null);
			// Both branches finish the damage step before Play yields break.
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamage);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamage);
				yield return null;
			}
			yield break;
		}
	}
}
