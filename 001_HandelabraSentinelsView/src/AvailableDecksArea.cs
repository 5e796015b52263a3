/*
 * Manages the deck cards a player can pick from during game setup, and moves card views between
 * that list and a linked selection area. AddCards builds a view for each card and its promo
 * variants and records the cards in AvailableCards. AddItem, ReturnCardView and ToggleSelectedItem
 * reparent views into the table. Each change sets NeedReposition, and Update turns that into a
 * single table layout on the next frame. After each layout, OnTableReposition hands any view whose
 * card is not in AvailableCards to the first area in OtherAreas that lists that card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class AvailableDecksArea : MonoBehaviour
    {
        /// <summary>
        /// Parent of the available card views; its children are what OnTableReposition checks and
        /// what EnsureCorrectIdentifiersAreSelected matches by name.
        /// </summary>
        public UITable Table;
        public UIScrollView ScrollView;
        /// <summary>
        /// Optional; when set, each view added here is placed on top of its depth order.
        /// </summary>
        public UIDepthManagedDragDropContainer depthManageContainer;
        public DeckSelectionArea SelectionArea;
        public VariantInfoPanel VariantInfoPanel;

        /// <summary>
        /// Views built by AddCards, kept so ClearAvailableCards can destroy them and
        /// EnsureCorrectIdentifiersAreSelected can refresh their player markers.
        /// </summary>
        [NonSerialized]
        public List<GameSetupCardView> AvailableCardViews = new List<GameSetupCardView>();
        /// <summary>
        /// Cards whose views belong in this area's table, base cards and promo variants alike;
        /// membership here decides whether ReturnCardView accepts a view and which views
        /// OnTableReposition sends elsewhere.
        /// </summary>
        [NonSerialized]
        public List<Card> AvailableCards = new List<Card>();

        /// <summary>
        /// Set by the methods that change the table; Update consumes it, so several changes in one
        /// frame cause a single layout.
        /// </summary>
        [NonSerialized]
        public bool NeedReposition;
        /// <summary>
        /// Areas searched, in list order, for an owner of a view that turned up in this table
        /// without belonging here.
        /// </summary>
        public List<AvailableDecksArea> OtherAreas = new List<AvailableDecksArea>();

        // Use this for initialization
        void Start()
        {
            Table.onReposition += OnTableReposition;

            // Orders table children by their deck's SortName; children lacking a UICardView
            // compare equal to everything.
            Table.onCustomSort += (x, y) =>
            {
                UICardView cardX = x.GetComponent<UICardView>();
                UICardView cardY = y.GetComponent<UICardView>();

                if (cardX != null && cardY != null)
                {
                    return cardX.Card.ParentDeck.SortName.CompareTo(cardY.Card.ParentDeck.SortName);
                }
                return 0;
            };
        }

        void Update()
        {
            // Unity runs Update only while this component is enabled and active, so a request made
            // while the area is inactive waits until it is active again.
            if (NeedReposition)
            {
                Table.repositionNow = true;
                NeedReposition = false;
            }
        }

        /// <summary>
        /// The selection area accepts drops only while this area is enabled; OnDisable turns the
        /// handler off again.
        /// </summary>
        private void OnEnable()
        {
            this.SelectionArea.dropHandler.enabled = true;
        }

        private void OnDisable()
        {
            this.SelectionArea.dropHandler.enabled = false;
        }

        /// <summary>
        /// Adds a list of cards to the area
        /// </summary>
        /// <param name="cards">Cards to add</param>
        /// <param name="useDeckBackSprite">Whether or not to use the deck back sprite</param>
        public void AddCards(IEnumerable<Card> cards, bool useDeckBackSprite = false, GameSetupCardView.VariantChangedHandler variantChangedHandler = null)
        {
            // A null list is rebuilt by ClearAvailableCards, which with no criteria also destroys
            // every view in AvailableCardViews and empties that list.
            if (AvailableCards == null)
            {
                ClearAvailableCards();
            }

            foreach (Card card in cards)
            {
                GameObject cardViewPrefab = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.SmallCard, Table.gameObject, false, false, useDeckBackSprite, false, true, null);
                UICardView cardView = cardViewPrefab.GetComponent<UICardView>();
                // The view's name becomes the owner's identifier;
                // EnsureCorrectIdentifiersAreSelected matches identifiers against these names.
                cardViewPrefab.name = card.Owner.Identifier;

                UIShowFullCard showFullCard = cardView.GetComponent<UIShowFullCard>();
                // Gives the full-card popup the views currently in the table as its context;
                // OnTableReposition refreshes this after every layout.
                showFullCard.ContextCardViews = Table.GetChildList().Select(t => t.GetComponent<UICardView>());
                showFullCard.ShowComplexityDifficulty = true;
                showFullCard.ShowVariantCards = true;

                if (useDeckBackSprite)
                {
                    // Replaces the card face with the owner's deck back sprite, named as the owner
                    // identifier plus "DeckBack", and has the popup show the back side.
                    cardView.CardImage.spriteName = card.Owner.Identifier + "DeckBack";
                    showFullCard.ShowBackSide = true;
                }

                GameSetupCardView gameSetupCardView = cardView.GetComponent<GameSetupCardView>();
                if (gameSetupCardView != null)
                {
                    AvailableCardViews.Add(gameSetupCardView);
                    gameSetupCardView.SourceArea = this;

                    // The variants button stays hidden unless the loop below finds at least one
                    // promo variant for the deck.
                    gameSetupCardView.VariantsButton.gameObject.SetActive(false);

                    // Color the variant banner
                    string color = card.Definition.BackgroundColor;
                    if (color != null)
                    {
                        // The card's hex background color tints the banner and is passed to the
                        // button's dynamic colors with the fixed factors 0.5 and 0.97.
                        Color parseColor = HexColor.HexToRGB(color);
                        gameSetupCardView.VariantsBannerSprite.color = parseColor;

                        UIButtonExtensions.SetDynamicColors(gameSetupCardView.VariantsButton, parseColor, 0.5f, 0.97f);
                    }

                    // Build the variants list
                    List<Card> allVariants = new List<Card>();
                    // The base card goes first, so index 0 of Variants is the unmodified card.
                    allVariants.Add(card);

                    IEnumerable<CardDefinition> variants = PromoHelper.AvailableVariantsForDeck(card.ParentDeck);
                    foreach (CardDefinition def in variants)
                    {
                        // Each promo variant becomes a new Card for the same owner at the base
                        // card's location, and is also listed in AvailableCards so views showing
                        // it are accepted here.
                        Card promoCard = new Card(def, card.Owner, 0);
                        promoCard.Location = card.Location;

                        gameSetupCardView.VariantsButton.gameObject.SetActive(true);

                        allVariants.Add(promoCard);
                        AvailableCards.Add(promoCard);
                    }

                    gameSetupCardView.Variants = allVariants;

                    if (card.IsHero)
                    {
                        // Only hero cards get a player marker, configured from the parent deck's
                        // identifier.
                        gameSetupCardView.ConfigurePlayerMakerWithHeroIdentifier(card.ParentDeck.Identifier);
                    }

                    if (variantChangedHandler != null)
                    {
                        gameSetupCardView.OnVariantChanged += variantChangedHandler;
                    }

                    if (depthManageContainer != null)
                    {
                        this.depthManageContainer.AddDepthManagedItemToTop(cardView.gameObject);
                    }
                    // Dragging this card scrolls this area's scroll view.
                    cardView.dragScrollView.scrollView = this.ScrollView;
                }
                else
                {
                    Debug.LogError("Card view does not have a GameSetupCardView component!", this);
                }
            }

            // Base cards join after their variants: for cards A and B, where A has promos A1 and
            // A2, the list gains A1 and A2 in the loop and then A and B here.
            AvailableCards.AddRange(cards);

            NeedReposition = true;
        }

        public void AddItem(Transform item)
        {
            // Reparents the view into this table; MarkParentAsChanged makes NGUI widgets under it
            // pick up the new parent.
            item.parent = this.Table.transform;

            NGUITools.MarkParentAsChanged(item.gameObject);
            if (depthManageContainer != null)
            {
                this.depthManageContainer.AddDepthManagedItemToTop(item.gameObject);
            }
            UICardView cardView = item.GetComponent<UICardView>();
            // Every item passed here must carry a UICardView with a dragScrollView.
            cardView.dragScrollView.scrollView = this.ScrollView;

            NeedReposition = true;
        }

        /// <summary>
        /// isSelected is true when the view ended up in the selection area; originalIndex is its
        /// position among the children of the container it left.
        /// </summary>
        public delegate void CardViewWasMovedHandler(AvailableDecksArea area, UICardView cardView, bool isSelected, int? originalIndex = null, bool dragged = false);

        public event CardViewWasMovedHandler OnCardViewWasMoved;

        /// <summary>
        /// Runs after each table layout. A view whose card is not in AvailableCards goes to the
        /// first area in OtherAreas that lists the card. If no area does, the view stays here and
        /// is logged again on each later layout.
        /// </summary>
        private void OnTableReposition()
        {
            // Additional checks to make sure the correct cards are in the right place
            IEnumerable<UICardView> views = Table.GetChildList().Select(t => t.GetComponent<UICardView>());
            IEnumerable<UICardView> wrongViews = views.Where(v => !AvailableCards.Contains(v.Card));
            foreach (UICardView cardView in wrongViews)
            {
                Debug.Log("Found wrong view in available area: " + cardView);
                foreach (AvailableDecksArea otherArea in OtherAreas)
                {
                    if (otherArea.ReturnCardView(cardView))
                    {
                        Debug.Log("Returned view!");
                        // The view has left this table, so another layout is requested for the
                        // remaining children.
                        NeedReposition = true;
                        break;
                    }
                }
            }

            foreach (Transform childTransform in Table.GetChildList())
            {
                UIDragDropItem dragDropItem = childTransform.GetComponent<UIDragDropItem>();
                // Every view in this table may only be dragged vertically; this is reapplied after
                // each layout because views arrive from other containers.
                dragDropItem.restriction = UIDragDropItem.Restriction.Vertical;

                UIShowFullCard showFullCard = childTransform.GetComponent<UIShowFullCard>();
                showFullCard.ContextCardViews = Table.GetChildList().Select(x => x.GetComponent<UICardView>());
            }
        }

        /// <summary>
        /// cardCriteria picks the cards to remove, and null means all of them. Matching views are
        /// destroyed, and both lists keep only the entries that do not match. For example, with c
        /// =&gt; c.IsHero, hero views are destroyed and heroes leave AvailableCards, while other
        /// cards and their views remain.
        /// </summary>
        public void ClearAvailableCards(Func<Card, bool> cardCriteria = null)
        {
            if (cardCriteria == null)
            {
                cardCriteria = (c => true);
            }

            // Kill off old card views
            if (AvailableCardViews != null)
            {
                foreach (GameSetupCardView cardView in AvailableCardViews.Where(cv => cardCriteria(cv.UICardView.Card)))
                {
                    // Unity's Destroy takes effect at the end of the frame, so these views still
                    // exist while the lists are filtered below.
                    GameObject.Destroy(cardView.gameObject);
                }
            }

            // Buid available card list
            if (AvailableCards == null)
            {
                AvailableCards = new List<Card>();
            }
            else
            {
                AvailableCards = AvailableCards.Where(c => !cardCriteria(c)).ToList();
            }

            if (AvailableCardViews == null)
            {
                AvailableCardViews = new List<GameSetupCardView>();
            }
            else
            {
                AvailableCardViews = AvailableCardViews.Where(cv => !cardCriteria(cv.UICardView.Card)).ToList();
            }
        }

        /// <summary>
        /// Accepts a view only if its card is listed in AvailableCards, and returns whether it was
        /// taken.
        /// </summary>
        public bool ReturnCardView(UICardView cardView)
        {
            if (AvailableCards.Contains(cardView.Card))
            {
                AddItem(cardView.transform);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes the selection match identifiers, a set of view names (owner identifiers), and
        /// shows promo variants from promoIdentifiers, which maps a view name to a variant. The
        /// area is made active for the duration, which runs OnEnable and enables the drop handler.
        /// Its prior active state is restored at the end.
        /// </summary>
        public void EnsureCorrectIdentifiersAreSelected(IEnumerable<string> identifiers, IDictionary<string, string> promoIdentifiers, bool enforceVariantsInAvailableArea)
        {
            bool wasActive = this.gameObject.activeSelf;
            this.gameObject.SetActive(true);

            foreach (Transform child in SelectionArea.Grid.GetChildList())
            {
                GameSetupCardView cardView = child.GetComponent<GameSetupCardView>();
                // A selected view from another area returns to that area: into its selection area
                // if it is still wanted, otherwise into its table.
                if (cardView.SourceArea != this)
                {
                    // Move this card view here!

                    if (identifiers.Contains(child.name))
                    {
                        cardView.SourceArea.SelectionArea.AddItem(child);
                    }
                    else
                    {
                        cardView.SourceArea.AddItem(child);
                    }
                }
                else
                {
                    // Is this in the right place?
                    if (!identifiers.Contains(child.name))
                    {
                        // One of this area's views that is no longer wanted goes back to the
                        // table.
                        AddItem(child);
                    }
                }
            }

            // Wanted views still in the table move into the selection area.
            foreach (Transform child in Table.GetChildList())
            {
                if (identifiers.Contains(child.name))
                {
                    SelectionArea.AddItem(child);
                }
            }

            // Set promo cards
            foreach (Transform child in SelectionArea.Grid.GetChildList())
            {
                GameSetupCardView cardView = child.GetComponent<GameSetupCardView>();
                string variant = null;
                // Names without an entry pass null to ShowVariant.
                if (promoIdentifiers.ContainsKey(child.name))
                {
                    variant = promoIdentifiers[child.name];
                }
                cardView.ShowVariant(variant);
            }

            // When set, views left in the table also get their variant from promoIdentifiers, or
            // null.
            if (enforceVariantsInAvailableArea)
            {
                foreach (Transform child in Table.GetChildList())
                {
                    GameSetupCardView cardView = child.GetComponent<GameSetupCardView>();
                    string variant = null;
                    if (promoIdentifiers.ContainsKey(child.name))
                    {
                        variant = promoIdentifiers[child.name];
                    }
                    cardView.ShowVariant(variant);
                }
            }

            foreach (GameSetupCardView cardView in AvailableCardViews)
            {
                cardView.UpdatePlayerMarker();
            }

            NeedReposition = true;
            SelectionArea.NeedReposition = true;

            // Restoring an inactive state runs OnDisable, which turns the drop handler off again,
            // and this area's reposition flag then waits until the area is active.
            this.gameObject.SetActive(wasActive);
        }

        /// <summary>
        /// Moves item from the table to the selection area or back, whichever holds it; an item not
        /// found in the table is treated as selected. index is its position in the container it
        /// left, or -1 if it is absent there. For example, the third child of the table moves to
        /// the selection, and the event reports isSelected true with index 2.
        /// </summary>
        public void ToggleSelectedItem(Transform item)
        {
            List<Transform> transforms = null;
            int index = -1;
            bool wasSelected;
            if (Table.GetChildList().Contains(item))
            {
                transforms = Table.GetChildList();
                index = transforms.IndexOf(item);

                SelectionArea.AddItem(item);
                NeedReposition = true;
                wasSelected = true;
            }
            else
            {
                transforms = SelectionArea.Grid.GetChildList();
                index = transforms.IndexOf(item);

                AddItem(item);
                // The container that lost the item is flagged for layout, and this area's AddItem
                // flags the table.
                SelectionArea.NeedReposition = true;
                wasSelected = false;
            }

            if (OnCardViewWasMoved != null)
            {
                UICardView cardView = item.GetComponent<UICardView>();
                if (cardView != null)
                {
                    OnCardViewWasMoved(this, cardView, wasSelected, index);
                }
            }
        }
    }
}
