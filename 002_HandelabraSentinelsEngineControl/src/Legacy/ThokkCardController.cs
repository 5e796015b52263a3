/*
 * When played, one selected target takes 3 melee damage from this hero's character card, and then
 * a card is drawn.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
	public class ThokkCardController : CardController
	{
		public ThokkCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			IEnumerator e1 = base.SelectTargetAndDealDamage(base.CharacterCard, 3, DamageType.Melee, false, false, null, null, null, false, false, null, null, false, null);
			IEnumerator e2 = base.DrawCard(null, false, null);
			// Both branches finish the damage before the draw starts, so the draw never comes
			// first.
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(e1);
				yield return base.GameController.StartCoroutine(e2);
			}
			else
			{
				base.GameController.ExhaustCoroutine(e1);
				base.GameController.ExhaustCoroutine(e2);
				yield return null;
			}
			yield break;
		}
	}
}
