/*
 * After a successful maximum HP change, redraws the view of the affected card if it has one.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIChangeMaximumHPAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			ChangeMaximumHPAction action = this.gameAction as ChangeMaximumHPAction;
			if (action.IsSuccessful)
			{
                UICardView view = UIGameView.Instance.FindCardViewForCard(action.Card);
                if (view != null)
                {
                    // RefreshDisplay can return a different view object. The new view's location
                    // is relaid out only in that case.
                    UICardView newView = view.RefreshDisplay(true);
                    if (newView != view)
                    {
                        yield return base.StartCoroutine(newView.Location.RefreshLayout());
                    }
                }
			}
			yield return null;
		}
	}

}
