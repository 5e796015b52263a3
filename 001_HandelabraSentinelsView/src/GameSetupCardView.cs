/*
 * Drives one deck card on the game setup screen: its shown variant, whether it may be clicked or
 * dragged, its player marker and its reordering arrows. Each frame Update derives from the room
 * state whether the variants button is enabled and whether dragging is allowed, the latter through
 * the static CanMoveGameSetupCardView that drop handlers also call. A click waits out the
 * single-click delay, then opens the info panel for a locked promo or moves the card between table
 * and selection row through SourceArea. VariantsClicked cycles Variants and raises
 * OnVariantChanged; move mode builds arrows once and shows those SelectionArea.CanMoveItem allows.
 */
using System;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;
using Player = ExitGames.Client.Photon.LoadBalancing.Player;

namespace Handelabra.Sentinels.View
{
    public class GameSetupCardView : MonoBehaviour
    {
        public UIButton VariantsButton;

        public UISprite VariantsBannerSprite;

        /// <summary>
        /// The select and available areas for this setup
        /// </summary>
        public AvailableDecksArea SourceArea;

        /// <summary>
        /// The arrows indicating this card view can move around in the selected cards area
        /// </summary>
        public GameObject ArrowPrefab;

        /// <summary>
        /// The indicators for who is controlling a hero in the game
        /// </summary>
        public GameObject PlayerMarkerPrefab;

        public UIWidget PlayerMarkerContainer;

        /// <summary>
        /// A reference back to this game setup card view's ui card view, which has just been added
        /// to this game object.
        /// </summary>
        public UICardView UICardView;

        public UILabel VariantNameLabel;

        /// <summary>
        /// Candidate cards for this deck, in the order VariantsClicked cycles through them.
        /// </summary>
        [NonSerialized]
        public IEnumerable<Card> Variants;

        [NonSerialized]
        private UIPlayerMarker PlayerMarker;

        public delegate void VariantChangedHandler(GameSetupCardView gameSetupCardView, Card card);

        /// <summary>
        /// Raised only by VariantsClicked, after the new variant is shown; calling ShowVariant
        /// directly does not raise it.
        /// </summary>
        public event VariantChangedHandler OnVariantChanged;

        /// <summary>
        /// Read by ShowHideArrow; only TurnOnMoveMode and TurnOffMoveMode change it, and both
        /// refresh the arrows.
        /// </summary>
        public bool IsInMoveMode { get; private set; }

        [NonSerialized]
        private GameObject _leftArrow;

        [NonSerialized]
        private GameObject _rightArrow;

        [NonSerialized]
        private GameObject _upArrow;

        public bool IsInSelectionArea 
        {
            get
            {
                // True while this card is a child of the selection row's grid.
                return SourceArea.SelectionArea.Grid.GetChildList().Contains(transform);
            }
        }

        public bool IsInAvailableArea
        {
            get
            {
                // True while this card is a child of the source area's table of available decks.
                return SourceArea.Table.GetChildList().Contains(transform);
            }
        }

        private void Update()
        {
            // Outside a multiplayer room the variants button stays enabled.
            bool setEnabled = true;

            // Game state
            if (MultiplayerManager.IsInRoom)
            {
                UICardView cardView = this.UICardView;
                if (cardView.Card != null)
                {
                    if (cardView.Card.IsHero)
                    {
                        Player player = MultiplayerManager.PlayerControllingHero(cardView.Card.ParentDeck.Identifier);
                        if (player != null)
                        {
                            // A hero nobody controls leaves the button enabled; a controlled
                            // hero's button works only for the local player who controls it, and
                            // only until that player is ready.
                            setEnabled = player.IsLocal && !MultiplayerManager.IsLocalPlayerReady;
                        }
                    }
                    else if (cardView.Card.IsVillain)
                    {
                        // Only the master can change the villain variant
                        setEnabled = MultiplayerManager.IsRoomMaster && !MultiplayerManager.IsLocalPlayerReady;
                    }
                }

                // In fixed scenario mode all the decks are fixed
                if (MultiplayerManager.IsFixedScenario)
                {
                    // Checked after the hero and villain rules so it overrides both; the button is
                    // hidden as well as disabled.
                    setEnabled = false;
                    VariantsButton.gameObject.SetActive(false);
                }
            }

            // Change whether or not the object is draggable
            gameObject.GetComponent<UIDepthManagedDragDropItem>().interactable = CanMoveGameSetupCardView(gameObject);

            // Recomputed every frame, so a change in ownership or readiness shows on the next
            // frame.
            VariantsButton.isEnabled = setEnabled;
        }

        public void ConfigurePlayerMakerWithHeroIdentifier(string heroIdentifier)
        {
            // Markers exist only in multiplayer rooms; outside one the call does nothing.
            if (MultiplayerManager.IsInRoom)
            {
                if (PlayerMarker == null)
                {
                    // Created on the first call only; later calls reconfigure the existing marker.
                    PlayerMarker = NGUITools.AddChild(PlayerMarkerContainer.gameObject, PlayerMarkerPrefab).GetComponent<UIPlayerMarker>();
                    UIDepthManagedDragDropItem dragDropItem = GetComponent<UIDepthManagedDragDropItem>();

                    // Add a drop forwarder to the player marker so we can drag around the game setup cards
                    PlayerMarker.gameObject.AddComponent<GameSetupDropForwarder>();

                    // Setup the other widgets so that they use the correct depth manager
                    UIWidgetRelativeDepthUnit[] widgetRelativeDepthUnits = PlayerMarker.GetComponentsInChildren<UIWidgetRelativeDepthUnit>(true);
                    foreach (UIWidgetRelativeDepthUnit unit in widgetRelativeDepthUnits)
                    {
                        // The marker's widgets take their depth from this card's drag item, so
                        // they stay layered with the card while it is dragged.
                        unit.depthItem = dragDropItem;
                    }
                }
                // Runs on every call, so the marker can be pointed at another hero identifier.
                PlayerMarker.ConfigureWithHeroIdentifier(heroIdentifier);
            }
        }

        public void UpdatePlayerMarker()
        {
            if (MultiplayerManager.IsInRoom && PlayerMarker != null)
            {
                // Does nothing until ConfigurePlayerMakerWithHeroIdentifier has created the
                // marker.
                PlayerMarker.UpdatePlayer();
            }
        }

        public void OnClick()
        {
            // Handles clicks with touch ID -1 or while the Touch scheme is active; other mouse
            // buttons under a mouse scheme are ignored.
            if (UICamera.currentTouchID == -1 || UICamera.currentScheme == UICamera.ControlScheme.Touch)
            {
                // Starting the coroutine by name allows StopCoroutine("SingleClick") to cancel it
                // during the delay.
                StartCoroutine("SingleClick");
            }
        }

        private IEnumerator SingleClick()
        {
            // "SingleClick"
            // Show full card
            // OR
            // Toggle location

            yield return new WaitForSeconds(GameConstants.SingleClickDelay);

            // A locked promo variant only opens the info panel, except in fixed scenarios where
            // locks are ignored; any other card moves only if this client may move it.
            if (this.UICardView.Card.IsPromoCard && !PromoHelper.IsPromoUnlocked(UICardView.Card.Definition.PromoIdentifier, true) && !MultiplayerManager.IsFixedScenario)
                    SourceArea.VariantInfoPanel.ShowForVariant(UICardView.Card);
                else
                {
                    bool allowClick = CanMoveGameSetupCardView(gameObject);
                    if (allowClick)
                    {
                        ToggleLocation();
                    }
                }
        }

        public void ToggleLocation()
        {
            // SourceArea decides the destination, moving the card between the available table and
            // the selection row.
            SourceArea.ToggleSelectedItem(transform);
        }

        public void VariantsClicked()
        {
            UICardView cardView = this.UICardView;
            // Logged before the change, with the deck identifier of the card currently shown.
            Analytics.LogSetupGameVariantsTapped(cardView.Card.ParentDeck.Identifier);
            // Expects the current card to be in Variants. Example: with 3 variants and the current
            // one at index 2, nextIndex is 3, which wraps to 0.
            int nextIndex = Variants.IndexOf(cardView.Card).Value + 1;
            if (nextIndex >= Variants.Count())
            {
                nextIndex = 0;
            }
            var nextVariant = Variants.ElementAt(nextIndex);
            ShowVariant(nextVariant);

            if (OnVariantChanged != null)
            {
                OnVariantChanged(this, nextVariant);
            }
        }

        public void ShowVariant(Card card, bool forceUpdate = false)
        {
            UICardView cardView = this.UICardView;
            // Skips redrawing when the card is unchanged, unless forceUpdate is set, as
            // RefreshVariant does.
            if (cardView.Card != card || forceUpdate)
            {
                cardView.Card = card;
                // Draws the card's normal image first; the locked branch then swaps in the locked
                // sprite.
                UICardViewFactory.UpdateImageForCardView(cardView, false);

                UIShowFullCard showFullCard = GetComponent<UIShowFullCard>();
                // Re-enabled on each redraw so that leaving a locked variant restores the
                // full-card view.
                showFullCard.enabled = true;
                if (card.IsPromoCard && !PromoHelper.IsPromoUnlocked(card.Definition.PromoIdentifier, true) && !MultiplayerManager.IsFixedScenario)
                {
                    // A locked promo shows a generic locked sprite tinted with the card's
                    // background colour, cannot open the full card, and names the variant in the
                    // label.
                    cardView.CardImage.spriteName = @"LockedPromoCard";
                    cardView.CardImage.color = HexColor.HexToRGB(card.Definition.BackgroundColor);
                    showFullCard.enabled = false;
                    VariantNameLabel.text = card.Title;
                }
                else
                {
                    // Resets any tint a locked variant left and clears the variant label.
                    cardView.CardImage.color = Color.white;
                    VariantNameLabel.text = null;
                }
            }
        }

        public void ShowVariant(string promoIdentifier)
        {
            // Looks the variant up by promo identifier; when none matches it logs a warning and
            // shows the first variant, which needs Variants to be non-empty.
            Card card = Variants.FirstOrDefault(c => c.Definition.PromoIdentifier == promoIdentifier);
            if (card == null)
            {
                Debug.LogWarning("Unable to show variant: " + promoIdentifier);
                card = Variants.First();
            }

            ShowVariant(card);
        }

        public void RefreshVariant()
        {
            UICardView cardView = this.UICardView;
            // Forces a redraw of the current card, so a changed unlock state takes effect.
            ShowVariant(cardView.Card, true);
        }

        #region Move Mode Methods

        public void TurnOnMoveMode()
        {
            IsInMoveMode = true;
            UpdateArrows();
        }

        public void TurnOffMoveMode()
        {
            IsInMoveMode = false;
            UpdateArrows();
        }

        public void HideArrows()
        {
            if (_upArrow != null)
            {
                _upArrow.SetActive(false);
            }
            if (_leftArrow != null)
            {
                _leftArrow.SetActive(false);
            }
            if (_rightArrow != null)
            {
                _rightArrow.SetActive(false);
            }
        }

        public void UpdateArrows()
        {
            // Arrows are built lazily on first use, then shown or hidden for the current state.
            MakeArrows();
            ShowHideArrows();
        }

        private void MakeArrows()
        {
            // Each call is skipped once its arrow exists or while ArrowPrefab is unset; the up
            // arrow is turned 90 degrees about z and the left arrow mirrored about y.
            MakeArrow(ref _upArrow, 0.5f, -60, 0.5f, 60, 1, 0, 1, 60, Quaternion.Euler(new Vector3(0, 0, 90)));
            MakeArrow(ref _leftArrow, 0, -30, 0, 10, 0, 60, 1, -60, Quaternion.Euler(new Vector3(0, 180, 0)));
            MakeArrow(ref _rightArrow, 1, -10, 1, 30, 0, 60, 1, -60, Quaternion.Euler(new Vector3(0, 0, 0)));
        }

        private void ShowHideArrows()
        {
            ShowHideArrow(_upArrow);
            // Left and right use directions -1 and 1, matching DeckSelectionArea.CanMoveItem.
            ShowHideArrow(_leftArrow, -1);
            ShowHideArrow(_rightArrow, 1);
        }

        private void ShowHideArrow(GameObject arrow, int? direction = null)
        {
            if (arrow != null)
            {
                // The up arrow, having no direction, shows whenever move mode is on; a side arrow
                // also needs a legal move its way.
                if (IsInMoveMode && (direction == null || SourceArea.SelectionArea.CanMoveItem(transform, (int) direction)))
                {
                    arrow.SetActive(true);
                }
                else
                {
                    arrow.SetActive(false);
                }
            }
        }

        private void MakeArrow(ref GameObject arrow, float leftRel, int leftAbs, float rightRel, int rightAbs, float botRel, int botAbs, float topRel, int topAbs, Quaternion rotation)
        {
            // The ref parameter stores the new instance in the caller's field, so later calls find
            // it and create nothing.
            if (arrow == null && ArrowPrefab != null)
            {
                arrow = Instantiate(ArrowPrefab) as GameObject;
                UISprite uiSprite = arrow.GetComponent<UISprite>();

                // Anchors the sprite to this card; each edge is a fraction of the card's size plus
                // a pixel offset.
                uiSprite.SetAnchor(gameObject);
                uiSprite.leftAnchor.relative  = leftRel;
                uiSprite.leftAnchor.absolute  = leftAbs;
                uiSprite.rightAnchor.relative = rightRel;
                uiSprite.rightAnchor.absolute = rightAbs;
                uiSprite.topAnchor.relative   = topRel;
                uiSprite.topAnchor.absolute   = topAbs;
                uiSprite.bottomAnchor.relative = botRel;
                uiSprite.bottomAnchor.absolute = botAbs;

                arrow.transform.parent = transform;
                // Tells NGUI the hierarchy under this card changed.
                NGUITools.MarkParentAsChanged(gameObject);
                // Reset after reparenting, which keeps world scale, so the arrow takes on the
                // card's scale.
                arrow.transform.localScale = new Vector3(1, 1, 1);
                arrow.transform.rotation = rotation;
            }
        }

        #endregion

        #region Multiplayer Helper Methods

        /// <summary>
        /// Determines whether the specified game setup card view is allowed to be moved
        /// by this client. Remember that in multiplayer, each client gets their own
        /// Setup scene.
        /// </summary>
        /// <param name="go">The game setup card view game object.</param>
        /// <returns>
        /// True if this client may move the card view.
        /// </returns>
        public static bool CanMoveGameSetupCardView(GameObject go)
        {
            // Outside a multiplayer room every card may be moved.
            bool canMove = true;

            if (MultiplayerManager.IsInRoom)
            {
                GameSetupCardView gameSetupCardView = go.GetComponent<GameSetupCardView>();
                // The checks run in order and any one forbids the move; when the object has no
                // GameSetupCardView, only the readiness check can apply.
                if (!MultiplayerManager.IsRoomMaster && gameSetupCardView != null && !gameSetupCardView.UICardView.Card.IsHero)
                {
                    // Only the room master can change villains and environments
                    canMove = false;
                }
                else if (MultiplayerManager.IsLocalPlayerReady)
                {
                    // Disallow further changes when the player is ready
                    canMove = false;
                }
                else if (MultiplayerManager.IsFixedScenario && gameSetupCardView != null && !gameSetupCardView.UICardView.Card.IsHero)
                {
                    // In fixed scenario mode the villain and environment decks are locked
                    canMove = false;
                }
            }

            return canMove;
        }
        #endregion
    }
}
