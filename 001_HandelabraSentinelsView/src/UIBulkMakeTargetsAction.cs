/*
 * Animates a batch of cards becoming targets. Before the change it may announce how many enter
 * play, and after the change it cross-fades each affected card view into a new copy. The prompt
 * shown in WillApplyActionChanges is hidden at the start of DidApplyActionChanges.
 * PerformFadeAnimation is public and static so UIBulkRemoveTargetsAction can reuse it with the
 * opposite offset.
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
	public class UIBulkMakeTargetsAction : UIGameAction
	{
		public override IEnumerator WillApplyActionChanges()
		{
			BulkMakeTargetsAction makeTargetsAction = gameAction as BulkMakeTargetsAction;
			// Only cards in play and not under another card are counted. With three such cards the
			// prompt reads "3 targets enter play...", while a single card gets no prompt.
			var cardsToShowPrompt = makeTargetsAction.CardsToMakeTargets.Where(c => c.IsInPlayAndNotUnderCard);
			int count = cardsToShowPrompt.Count();
			if ( count > 1)
			{
				UIGameView.Instance.ShowPrompt(count + " targets enter play...");
			}
			yield return null;
		}

		public override IEnumerator DidApplyActionChanges()
		{
			UIGameView.Instance.HidePrompt();
			BulkMakeTargetsAction makeTargetsAction = gameAction as BulkMakeTargetsAction;

			var views = UIGameView.Instance.FindAllCardViews().Where(v => makeTargetsAction.CardsToMakeTargets.Contains(v.Card));
			if (views.Count() > 0)
			{
				Debug.Log("Animating bulk make target for " + views.Count() + " cards");
				yield return base.StartCoroutine(PerformFadeAnimation(views, 10));
			}
			else
			{
				Debug.Log("No card views visible, so not animating bulk make target.");
			}
		}

		public static IEnumerator PerformFadeAnimation(IEnumerable<UICardView> cardViews, int xOffset)
		{
			// The input is copied to a list first, so destroying the old views later does not
			// re-run the caller's lazy query.
			List <UICardView> oldCardViews = cardViews.ToList();
			List<UICardView> newCardViews = new List<UICardView>();
			foreach (UICardView oldView in oldCardViews)
			{
				Transform parent = oldView.transform.parent;
				Vector3 position = oldView.transform.localPosition;
				Quaternion rotation = oldView.transform.localRotation;
				oldView.GetComponent<UIWidget>().alpha = 1f;
				UICardView newView = UICardViewFactory.CreateCard(oldView.Card, UICardViewFactory.CardType.SmallCard, parent.gameObject, true, true, true, false, true, null).GetComponent<UICardView>();
				// The copy sits xOffset units to the side: an old view at x=100 with offset 10
				// gets its copy at x=110. The copy fades in from 0 while the old view fades out
				// from 1 over the same duration.
				newView.transform.localPosition = new Vector3(position.x + xOffset, position.y, position.z);
				newView.transform.localRotation = rotation;
				newView.GetComponent<UIWidget>().alpha = 0f;
				newView.Location = oldView.Location;
				TweenAlpha.Begin(oldView.gameObject, GameConstants.FadeUpdateCardDuration, 0f);
				TweenAlpha.Begin(newView.gameObject, GameConstants.FadeUpdateCardDuration, 1f);
				newCardViews.Add(newView);
			}

			yield return new WaitForSeconds(GameConstants.FadeUpdateCardDuration);
			foreach (UICardView oldView in oldCardViews)
			{
				UICardViewFactory.DestroyCardView(oldView);
			}
			// Distinct makes sure each table or grid holding new views is repositioned only once
			// after the old views are gone.
			IEnumerable<UIWidgetContainer> containers = newCardViews.Select(v => v.FindWidgetContainer()).Distinct();
			foreach (UIWidgetContainer container in containers)
			{
				if (container is UITable)
				{
					(container as UITable).repositionNow = true;
				}
				else if (container is UIGrid)
				{
					(container as UIGrid).repositionNow = true;
				}
			}
			yield return null;
		}
	}

}
