/*
 * After a batch of cards stop being targets, cross-fades each visible affected card view into a
 * new copy. It uses the shared animation from UIBulkMakeTargetsAction with an offset of -10
 * instead of 10. When no views are visible it only logs.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIBulkRemoveTargetsAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			BulkRemoveTargetsAction removeTargetAction = gameAction as BulkRemoveTargetsAction;

			var views = UIGameView.Instance.FindAllCardViews().Where(v => removeTargetAction.CardsToRemoveTargets.Contains(v.Card));
			if (views.Count() > 0)
			{
				Debug.Log("Animating bulk remove target for " + views.Count() + " cards");
				yield return base.StartCoroutine(UIBulkMakeTargetsAction.PerformFadeAnimation(views, -10));
			}
			else
			{
				Debug.Log("No card views visible, so not animating bulk remove target.");
			}
		}
	}

}
