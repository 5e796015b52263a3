using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
using Holoville.HOTween;

namespace Handelabra.Sentinels.View
{
	public partial class UIGameAction
	{
		/// <summary>
		/// For a card whose shown side changed without a turn taker at hand (for example one that
		/// became hidden or shown in a closed-hand view); the card's owner stands in.
		/// </summary>
		protected IEnumerator PerformFlipAnimation(Card card)
		{
			yield return StartCoroutine(PerformFlipAnimation(new Card[] { card }, card.Owner));
		}

		/// <summary>
		/// Turns every shown view of the cards edge-on, redraws it for the side the card now shows
		/// (a new prefab where the card needs one), and turns it back. Character cards also get
		/// their cutouts redrawn, and the HUD is refreshed at the end.
		/// </summary>
		protected IEnumerator PerformFlipAnimation(IEnumerable<Card> cards, TurnTaker turnTaker)
		{
			float halfDuration = GameConstants.FlipDuration / 2f;
			List<UICardView> views = UIGameView.Instance.FindCardViewsForCards(cards).ToList();
			foreach (UICardView view in views)
			{
				HOTween.To(view.transform, halfDuration, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(90, Vector3.up)).Ease(EaseType.EaseInCubic));
			}
			yield return new WaitForSeconds(halfDuration);

			for (int i = 0; i < views.Count; i++)
			{
				UICardView view = UICardViewFactory.ReplaceCardViewPrefabIfNecessary(views[i]);
				bool showBack = UICardViewFactory.ShouldShowCardBack(view.Card);
				UICardViewFactory.UpdateImageForCardView(view, showBack);
				UICardViewFactory.UpdateCardBodyArea(view, view.ResolveH);
				view.UpdateHPView(false);
				if (view.CardType == UICardViewFactory.CardType.FullCard && !view.Card.IsCharacter)
				{
					view.ShowFrontSide(!showBack);
				}
				view.transform.localRotation = Quaternion.AngleAxis(90, Vector3.up);
				HOTween.To(view.transform, halfDuration, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(0, Vector3.up)).Ease(EaseType.EaseOutCubic));
				views[i] = view;
			}
			yield return new WaitForSeconds(halfDuration);

			foreach (Card card in cards.Where(c => c.IsCharacter))
			{
				UICharacterPanel panel;
				if (UIGameView.Instance.characterPanels.TryGetValue((turnTaker ?? card.Owner).Identifier, out panel))
				{
					UICharacterCutout cutout = panel.GetCutoutForCard(card);
					if (cutout != null)
					{
						yield return StartCoroutine(cutout.UpdateCutoutSpritesAsync());
					}
					panel.CheckForFlipped();
				}
			}
			UIGameView.Instance.UpdateHUD();
		}
	}
}
