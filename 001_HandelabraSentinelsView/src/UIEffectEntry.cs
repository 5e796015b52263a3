/*
 * One row in an effect list: Show colours its button from the card's owner's character colour,
 * falling back to hero, environment or villain colours, and a click logs the view and opens the
 * full card.
 */
using System;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIEffectEntry : MonoBehaviour
	{
		public UILabel DescriptionLabel;
		public UISprite Background;
		public Color DefaultBackgroundColor;

		public UIButton Button;

		[NonSerialized]
		public Card AssociatedCard;

		public void Show()
		{
			Color backgroundColor = DefaultBackgroundColor;
			if (AssociatedCard != null)
			{
				if (AssociatedCard.Owner != null && AssociatedCard.Owner.CharacterCard != null)
				{
					// The owner's character card colour, stored as hex, takes priority over the
					// card's kind.
					backgroundColor = HexColor.HexToRGB(AssociatedCard.Owner.CharacterCard.Definition.BackgroundColor);
				}
				else if (AssociatedCard.IsHero)
				{
					backgroundColor = GameConstants.HeroBackgroundColor;
				}
				else if (AssociatedCard.IsEnvironment)
				{
					backgroundColor = GameConstants.EnvironmentBackgroundColor;
				}
				else if (AssociatedCard.IsVillain)
				{
					backgroundColor = GameConstants.VillainBackgroundColor;
				}
			}
			Button.SetDynamicColors(backgroundColor, 0.5f, 0.97f);
			DescriptionLabel.gameObject.SetActive(true);
		}

		public void OnClick()
		{
			Debug.Log("Clicked on entry for card: " + AssociatedCard);
			// With no associated card, a click only writes the log line.
			if (AssociatedCard != null)
			{
				Analytics.LogShowEffectListFullCard(AssociatedCard);
				UIGameView.Instance.FullCardPanel.ShowFullCard(null, AssociatedCard);
			}
		}
	}
}
