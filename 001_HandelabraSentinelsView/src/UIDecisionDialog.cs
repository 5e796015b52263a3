/*
 * Base dialog for showing a decision. ShowDecision clears earlier content, stores the
 * presentation, activates the dialog and sets the title. It then adds a full view of the source
 * card, a related card unless it is that same card, a deal-damage box and a hero-colored tint.
 * Card views are created by coroutines one frame-end later, and Clear undoes all of this. While
 * enabled, the back button only hides the dialog temporarily. Subclasses override ShowDecision and
 * Clear and call the base versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

namespace Handelabra.Sentinels.View
{
	public class UIDecisionDialog : MonoBehaviour
	{
		#region Inspector Fields
		
		public UIButton TemporaryHideButton;
		public GameObject sourceCardContainer;
		public UIPanel sourceCardPanel;
		public GameObject relatedCardContainer;
		public UIPanel relatedCardPanel;
		public GameObject DealDamageInfoBoxPrefab;

		public UISprite TintSprite;
		
		public UILabel titleLabel;
		
		#endregion Inspector Fields
		
		#region Fields
		
		/// <summary>
		/// Set by the coroutines after a frame-end wait, so it stays null until then. Clear
		/// destroys it.
		/// </summary>
		[System.NonSerialized]
		protected UICardView cardSourceView;
		
		[System.NonSerialized]
		protected UICardView relatedCardView;

		[System.NonSerialized]
		protected UIDealDamageInfoBox _dealDamageInfoBox;
		
		[System.NonSerialized]
		protected UIDecisionPresentation _presentation;
		
		/// <summary>
		/// The share of the screen height that a full card view is scaled to fill.
		/// </summary>
		[System.NonSerialized]
		protected float _fullCardScaleFactor = 0.5f;
		
		#endregion Fields
		
		#region MonoBehaviour Lifecycle
		
		void OnEnable()
		{
			// Registration lasts while the dialog is enabled. Update asks MenuController each
			// frame whether back was pressed for this dialog.
			MenuController.RegisterForBackButton(this);
		}
		
		void OnDisable()
		{
			MenuController.UnregisterForBackButton(this);
		}
		
		void Update()
		{
			if (MenuController.ShouldGoBack(this))
			{
				TemporarilyHide();
			}	
		}
		
		#endregion MonoBehaviour Lifecycle
		
		#region Public Methods
		
		public void TemporarilyHide()
		{
			UIGameView.Instance.TemporarilyHideDecisionDialog(gameObject);
		}

		public bool IsShowingDecision(UIDecisionPresentation presentation)
		{
			// True only while active and holding the same presentation, as compared by ==.
			return gameObject.activeSelf && _presentation == presentation;
		}
		
		public virtual void ShowDecision(UIDecisionPresentation presentation)
		{
			// Clear is virtual, so subclass content is removed too before the new presentation is
			// stored.
			Clear();
						
			_presentation = presentation;			
			gameObject.SetActive(true);
			TemporaryHideButton.gameObject.SetActive(UIGameView.Instance.AllowTemporaryDecisionHiding());
			
			UpdateTitleLabel(presentation);

			// Show source card if it came from a card
			CardSource source = presentation.Decision.CardSource;
			if(source != null && source.Card != null)
			{
				StartCoroutine(ShowSourceCard(source.Card));
			}

			if(presentation.RelatedCard != null)
			{
				// A related card that equals the source card is skipped so the same card is not
				// shown twice.
				if (source == null || presentation.RelatedCard != source.Card)
				{
					StartCoroutine(ShowRelatedCard(presentation.RelatedCard));
				}
			}

			if (DealDamageInfoBoxPrefab != null)
			{
				// The info box appears only when its prefab is assigned and the decision's action
				// is a DealDamageAction.
				var damageDecision = presentation.Decision.GameAction as DealDamageAction;
				
				if (damageDecision != null)
				{
					Debug.Log("Show deal damage info box for: " + presentation.Decision.GameAction);

					// The box is a child of the dialog, and the dialog object must carry a UIPanel
					// for the depth step below.
					var dealDamageBox = NGUITools.AddChild(gameObject, DealDamageInfoBoxPrefab);
					_dealDamageInfoBox = dealDamageBox.GetComponent<UIDealDamageInfoBox>();

					//Put it on top of the dialog
					_dealDamageInfoBox.Panel.depth = GetComponent<UIPanel>().depth + 1;

					// Make it match the deal damage info
					_dealDamageInfoBox.ConfigureWithAction(presentation.Decision.GameAction as DealDamageAction);
				}
			}

			if (TintSprite != null)
			{
				var hero = presentation.Decision.HeroTurnTakerController;
				if (hero != null)
				{
					var card = hero.CharacterCard;
					string hex = card.Definition.BackgroundColor;

					// A null or empty BackgroundColor leaves the tint unchanged. Assigning color
					// also replaces alpha, so the saved alpha is restored afterwards.
					if (!string.IsNullOrEmpty(hex))
					{
						var alpha = TintSprite.alpha; //Preserve sprite alpha
						TintSprite.color = HexColor.HexToRGB(hex);
						TintSprite.alpha = alpha;
					}
				}
			}
		}

		public virtual void Clear()
		{
			// With the presentation gone, IsShowingDecision returns false and
			// UpdatePresentationText does nothing.
			_presentation = null;

			if (cardSourceView != null)
			{
				// Undoes the HideCardViewForCard from ShowSourceCard by showing the original card
				// view again before the copy is destroyed.
				UIPlayCardAction action = UIGameActionFactory.Instance.GetComponent<UIPlayCardAction>();
				action.ShowCardViewForCard(cardSourceView.Card);

				UICardViewFactory.DestroyCardView(cardSourceView);
				cardSourceView = null;
			}
			
			if (relatedCardView != null)
			{
				UICardViewFactory.DestroyCardView(relatedCardView);
				relatedCardView = null;
			}

			if (_dealDamageInfoBox != null)
			{
				Destroy(_dealDamageInfoBox.gameObject);
				_dealDamageInfoBox = null;
			}
		}		
		
		#endregion Public Methods
		
		#region Protected Methods

		// Returns the instantiated UICardView, not a generic UIView
		protected UICardView ShowFullCard(Card card, GameObject container, UIPanel panel)
		{
			// Without a container or panel this returns null and the caller's field stays null.
			// Otherwise the view is parented to the panel's object and placed against the
			// container.
			if (container != null && panel != null)
			{
				var panelObj = panel.gameObject;
				var cardViewObj = UICardViewFactory.CreateCard(card,
					UICardViewFactory.CardType.FullCard,
					panelObj, true, true, false, false, true);
				var cardView = cardViewObj.GetComponent<UICardView>();
				PositionFullCardView(cardView, container);
				return cardView;
			}
			return null;
		}
				
		protected IEnumerator ShowSourceCard(Card card)
		{	
			var action = UIGameActionFactory.Instance.GetComponent<UIPlayCardAction>();
			// The card's original view stays hidden while the full copy is shown; Clear brings it
			// back.
			action.HideCardViewForCard(card);

			yield return new WaitForEndOfFrame();
			
			cardSourceView = ShowFullCard(card, sourceCardContainer, sourceCardPanel);
		}
		
		protected virtual void PositionFullCardView(UICardView view, GameObject container)
		{
			Transform parent = container.transform;
			
			UIWidget resizeWidget = view.resizeWidget;
			// The top edge is anchored to the top of the container (relative 1). The other edges
			// get fresh anchor points with no target.
			resizeWidget.topAnchor.target = parent;
			resizeWidget.topAnchor.relative = 1;
			resizeWidget.leftAnchor = new UIRect.AnchorPoint();
			resizeWidget.rightAnchor = new UIRect.AnchorPoint(1);
			resizeWidget.bottomAnchor = new UIRect.AnchorPoint();
			resizeWidget.ResetAndUpdateAnchors();
			
			// Dividing by the pixel size adjustment turns the widget height into screen pixels so
			// it can be compared with Screen.height.
			float resizeWidgetHeight = resizeWidget.height / UIRoot.GetPixelSizeAdjustment(view.gameObject);
			float scaleToHeight = Screen.height * _fullCardScaleFactor;
			// Example: Screen.height 1080 with factor 0.5 gives 540. A 1000-pixel card then scales
			// by 0.54.
			float scaleFactor = scaleToHeight / resizeWidgetHeight;

			view.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
		}
		
		protected IEnumerator ShowRelatedCard(Card card)
		{
			yield return new WaitForEndOfFrame();

			relatedCardView = ShowFullCard(card, relatedCardContainer, relatedCardPanel);
		}

		protected bool ShouldUseVotingTitle(UIDecisionPresentation presentation)
		{
			// Voting text applies in a room when the decision belongs to a hero this client does
			// not control and that hero's player is AFK.
			return MultiplayerManager.IsInRoom &&
				presentation.Decision.HeroTurnTakerController != null &&
				!MultiplayerManager.IsControllingHero(presentation.Decision.HeroTurnTakerController.HeroTurnTaker.Identifier) &&
				MultiplayerManager.IsAfk(presentation.Decision.HeroTurnTakerController.HeroTurnTaker);
		}

		protected void UpdateTitleLabel(UIDecisionPresentation presentation)
		{
			if (titleLabel != null)
			{
				var text = presentation.Title;

				// Text for other players wins over voting text, and Title is used when neither
				// applies.
				if (presentation.IsUnilateralDecisionForAnotherPlayer)
				{
					text = presentation.TextForOtherPlayers;
				}
				else if (ShouldUseVotingTitle(presentation))
				{
					text = presentation.TextForVotingPlayers;
				}

				// NGUI markup: [000000] colors the text black and [-] ends the color.
				titleLabel.text = "[000000]" + text + "[-]";
			}
		}

		public virtual void UpdatePresentationText()
		{
			// Refreshes the stored presentation's text and relabels. After Clear this does
			// nothing.
			if (_presentation != null)
			{
				_presentation.UpdatePresentationText();
				UpdateTitleLabel(_presentation);
			}
		}

		#endregion Protected Methods

	}
}
