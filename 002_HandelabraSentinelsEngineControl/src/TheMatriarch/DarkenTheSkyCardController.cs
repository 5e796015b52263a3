/*
 * Returns every Fowl card in the villain trash to play, then plays Mask of the Matriarch from that
 * same trash.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class DarkenTheSkyCardController : CardController
	{
		/// <summary>
		/// Card identifier passed to PlayCardFromLocation to pick the mask out of the villain
		/// trash.
		/// </summary>
		private const string MASK_OF_THE_MATRIARCH_IDENTIFIER = "MaskOfTheMatriarch";

		public DarkenTheSkyCardController (Card card, TurnTakerController turnTakerController) : base (card, turnTakerController)
		{
		}

		public override IEnumerator Play ()
		{
			// Play each Fowl in the villain trash.
			IEnumerator e1 = base.PlayCardsFromLocation (TurnTaker.Trash, new LinqCardCriteria (c => c.IsFowl, "fowl"), true, true, null);
		
			// Then play Mask of the Matriarch from the villain trash.
			IEnumerator e2 = base.PlayCardFromLocation (TurnTaker.Trash, MASK_OF_THE_MATRIARCH_IDENTIFIER, true, null, false, true);
			// Both enumerators run in the order they were built, so the Fowls enter play before
			// the mask does.
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (e1);
				yield return base.GameController.StartCoroutine (e2);
			} else {
				base.GameController.ExhaustCoroutine (e1);
				base.GameController.ExhaustCoroutine (e2);
			}
		}
	}
}
