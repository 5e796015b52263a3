/*
 * Keeps the card views shown for one card location inside an NGUI table or grid, creating,
 * reusing, removing and refreshing them to match the engine's cards. Cards are first put in
 * display order by OrderedCardsFromLocation, then added either all at once or one per frame
 * through coroutines. Each add places the view, sets its pivot and depth, and requests a
 * reposition. SyncCardViewsToCards reconciles existing views against a card list by destroying
 * extras and adding missing ones. Depth order is delegated to a depth-managed container found in
 * Awake, which is reset when views are cleared, and RefreshLayout forces a delayed relayout of the
 * container, its scroll view and the enclosing panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    public class UICardLocation : MonoBehaviour
    {
        /// <summary>
        /// Chooses which end of the depth-managed container a view is added to; GetDepthLocation
        /// picks BOTTOM only for cards whose location is next to another card.
        /// </summary>
        public enum DepthLocation
        {
            TOP,
            BOTTOM
        }

        /// <summary>
        /// When both table and grid are set, GetWidgetContainer and GetContainerChildren use only
        /// the table, while SetSmoothAnimation updates both.
        /// </summary>
        public UICardLocationTable table;
        public UIGrid grid;
        public UIScrollView scrollView;
        public UIPanel mainPanel;
        public UIWidget.Pivot targetPivot;
        /// <summary>
        /// Replaced in Awake by the first such component on this object or its children, so any
        /// inspector value is overwritten, possibly with null.
        /// </summary>
        public UIDepthManagedDragDropContainer depthManageContainer;
        public UIPanel HintPanel;
        public UIWidget mainWidget;
        public CardLocationScrollBarDirection ScrollBarDirection;
        public Transform ScrollBarPrefab;
        
        /// <summary>
        /// AddCardViewForCard treats two cards as copies when both Identifier and MagicNumber
        /// match.
        /// </summary>
        [Tooltip("With selection zones, you may want to combine multiple copies of the same card onto one card view to make the location easier to read.")]
        public bool CombineMultipleCopies;

        /// <summary>
        /// Only a default: RefreshLayout uses it when called with a null clearHighlight.
        /// </summary>
        [Tooltip("Set to false if you expect the View code to refresh the highlight state itself more frequently than once per frame")]
        public bool ClearHighlightOnRefresh = true;

        /// <summary>
        /// Holds the handler added by MakeAvailableForDrop(true), so a later false call destroys
        /// exactly that component.
        /// </summary>
        [System.NonSerialized]
        private UICardLocationDropHandler dropHandler;

        /// <summary>
        /// One instance is reused for every end-of-frame yield in RefreshLayout instead of
        /// allocating a new one each time.
        /// </summary>
        [System.NonSerialized]
        private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

        public void Awake()
        {
            depthManageContainer = GetComponentInChildren<UIDepthManagedDragDropContainer>();
        }

        // Use this for initialization
        public void Start()
        {
            // Wide screens get one extra column, applied once per instance: 1920x1080 gives 1.78
            // and adds a column, 1280x800 gives exactly 1.6 and also adds one, and 1024x768 gives
            // 1.33 and leaves the count alone. A table with zero columns is left untouched.
            if (table != null && table.columns > 0)
            {
                // Casting before dividing keeps the fraction; integer division would give 1 for
                // every landscape screen narrower than 2:1.
                float ratio = (float)Screen.width / (float)Screen.height;
                if (ratio >= 1.6f)
                {
                    table.columns++;
                }
            }
        }

        public void OnEnable()
        {
        }

        /// <summary>
        /// Requires table or grid to be set, because the container's gameObject is read without a
        /// check. When the container is inactive in the hierarchy, this logs an error and returns
        /// null, so callers must handle a null view.
        /// </summary>
        public UICardView AddCardViewForCard(Card card, DepthLocation depthLocation, bool resolveH = true, bool showParent = false, bool showNextToCards = true)
        {
            UICardView cardView = null;
            var container = GetWidgetContainer().gameObject;
            if (container.activeInHierarchy)
            {
                if (CombineMultipleCopies)
                {
                    // With combining on, a card that matches an existing view only adds a copy to
                    // that view, which is returned; no new view is created and its depth is not
                    // changed.
                    var loaded = GetOrderedCardViews();
                    cardView = loaded.Where(c => c.Card.Identifier == card.Identifier && c.Card.MagicNumber == card.MagicNumber).FirstOrDefault();

                    if (cardView != null)
                    {
                        cardView.ShowExtraCopy();
                    }
                }

                if (cardView == null)
                {
                    cardView = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.SmallCard, null, resolveH, showParent: showParent, showNextToCards: showNextToCards).GetComponent<UICardView>();
                    
                    // Give the view the initial position from the prefab, based on its size
                    var startPosition = GetPositionForNextChild(cardView.transform);
                    
                    // The start position is computed before reparenting so the new view is not yet
                    // counted as the table's last child. Assigning parent keeps the world
                    // transform, which is why scale and position are then set in local space.
                    cardView.transform.parent = container.transform;
                    cardView.transform.localScale = Vector3.one;
                    cardView.transform.localPosition = startPosition;

                    // Notifies NGUI that the view's parent changed, so its widgets re-resolve the
                    // panel they belong to.
                    NGUITools.MarkParentAsChanged(cardView.gameObject);

                    var cardWidget = cardView.GetComponent<UIWidget>();
                    // Every view added here gets targetPivot, whatever pivot the prefab had.
                    cardWidget.pivot = targetPivot;
                    cardView.Location = this;
                    UpdateDepth(cardView, depthLocation);
                    if (scrollView != null)
                    {
                        // Routes drags on the card to this location's scroll view, so dragging a
                        // card scrolls the area.
                        cardView.dragScrollView.scrollView = scrollView;
                    }
                }
            }
            else
            {
                Debug.LogError("AddCardViewForCard called when card container is not active in hierarchy!", this);
            }

            return cardView;
        }

        /// <summary>
        /// Same placement steps as for a newly created view, but for a view built elsewhere; it
        /// ignores CombineMultipleCopies and silently does nothing when the container is inactive.
        /// </summary>
        public void AddExistingCardView(UICardView cardView, DepthLocation depthLocation)
        {
            var container = GetWidgetContainer().gameObject;
            if (container.activeInHierarchy)
            {
                var startPosition = GetPositionForNextChild(cardView.transform);
                
                cardView.transform.parent = container.transform;
                cardView.transform.localScale = Vector3.one;
                cardView.transform.localPosition = startPosition;

                NGUITools.MarkParentAsChanged(cardView.gameObject);

                var cardWidget = cardView.GetComponent<UIWidget>();
                cardWidget.pivot = targetPivot;
                cardView.Location = this;
                UpdateDepth(cardView, depthLocation);
                if (scrollView != null)
                {
                    cardView.dragScrollView.scrollView = scrollView;
                }
            }
        }

        /// <summary>
        /// With useCoroutine, cards are added one per frame and this returns at once; otherwise
        /// every view exists before it returns.
        /// </summary>
        public void AddCardsFromLocation(Location location, bool rotate = false, bool useCoroutine = true)
        {
            var cards = OrderedCardsFromLocation(location);
            if (useCoroutine)
            {
                StartCoroutine(AddCardViewsCoroutine(cards, rotate));
            }
            else
            {
                AddCardViews(cards, rotate);
            }
        }

        /// <summary>
        /// Lets a caller yield until every card from the location has been added, one per frame.
        /// </summary>
        public IEnumerator AddCardsFromLocationCoroutine(Location location, bool rotate = false)
        {
            var cards = OrderedCardsFromLocation(location);
            yield return StartCoroutine(AddCardViewsCoroutine(cards, rotate));
        }

        /// <summary>
        /// Hand, deck and under-card locations sort by Identifier, with ties broken by each card's
        /// index in its owner's full card list. For example, B (index 7), A (index 2) and B (index
        /// 4) come out as A, B(4), B(7). Trash is reversed, and other locations keep their own
        /// order. The sorted and reversed results are deferred queries that run again each time
        /// they are enumerated.
        /// </summary>
        IEnumerable<Card> OrderedCardsFromLocation(Location location)
        {
            var cards = location.Cards;

            if (location.IsHand || location.IsDeck || location.IsUnderCard)
            {
                cards = cards
                    .OrderBy(c => c.Identifier)
                    .ThenBy(c => c.Owner.GetAllCards(true).IndexOf(c));
            }
            else if (location.IsTrash)
            {
                cards = cards.Reverse();
            }

            return cards;
        }

        /// <summary>
        /// Uses the card's own location, so a card attached next to another card goes to the bottom
        /// even when it is added to a different location view.
        /// </summary>
        DepthLocation GetDepthLocation(Location location)
        {
            return location.IsNextToCard ? DepthLocation.BOTTOM : DepthLocation.TOP;
        }

        /// <summary>
        /// Adds one view per frame and requests a reposition after each one, so the layout grows as
        /// cards appear. Views come from AddCardViewForCard, so combined copies and inactive
        /// containers behave as they do there.
        /// </summary>
        public IEnumerator AddCardViewsCoroutine(IEnumerable<Card> cards, bool rotate, bool resolveH = true, bool showParent = false, bool showNextToCards = true)
        {
            foreach (var card in cards)
            {
                var view = AddCardViewForCard(card, GetDepthLocation(card.Location), resolveH, showParent, showNextToCards);
                
                if (rotate)
                {
                    view.ApplyRotation();
                }

                // repositionNow is only a flag; the table or grid performs the layout on its own
                // update.
                RepositionContainer();
                yield return null;
            }
        }

        public void AddCardViews(IEnumerable<Card> cards, bool rotate, bool resolveH = true, bool showParent = false, bool showNextToCards = true)
        {
            foreach (var card in cards)
            {
                var view = AddCardViewForCard(card, GetDepthLocation(card.Location), resolveH, showParent, showNextToCards);
                
                if (rotate)
                {
                    view.ApplyRotation();
                }
                
                RepositionContainer();
            }
        }

        /// <summary>
        /// Character cards get their image rebuilt before each display refresh. When RefreshDisplay
        /// returns a different view, that replacement gets a depth from its card's location.
        /// </summary>
        public void RefreshAllCardViews()
        {
            var container = GetWidgetContainer().transform;
            if (container.childCount > 0)
            {
                // Children are copied first because a refresh can return a replacement view, which
                // changes the container's children while they are being walked.
                var transforms = new List<Transform>();
                for (int i = 0; i < container.childCount; i++)
                {
                    transforms.Add(container.GetChild(i));
                }

                foreach (var child in transforms)
                {
                    var cardView = child.GetComponent<UICardView>();
                    if (cardView != null)
                    {
                        if (cardView.Card != null && cardView.Card.IsCharacter)
                        {
                            UICardViewFactory.UpdateImageForCardView(cardView);
                        }

                        var newView = cardView.RefreshDisplay(false);
                        if (newView != cardView)
                        {
                            UpdateDepth(newView, GetDepthLocation(newView.Card.Location));
                        }
                    }
                }
            }
        }

        private void UpdateDepth(UICardView cardView, DepthLocation depthLocation)
        {
            if (depthManageContainer != null)
            {
                if (depthLocation == DepthLocation.TOP)
                {
                    depthManageContainer.AddDepthManagedItemToTop(cardView.gameObject);
                }
                else if (depthLocation == DepthLocation.BOTTOM)
                {
                    depthManageContainer.AddDepthManagedItemToBottom(cardView.gameObject);
                }
            }
        }

        /// <summary>
        /// Orders the location's cards the same way AddCardsFromLocation does, then reconciles the
        /// existing views against them.
        /// </summary>
        public IEnumerator SyncCardViewsToLocation(Location location, bool showParent = false, bool rotate = false)
        {
            var cards = OrderedCardsFromLocation(location);

            yield return StartCoroutine(SyncCardViewsToCards(cards, GetDepthLocation(location), showParent, rotate));
        }

        public IEnumerator SyncCardViewsToCards(IEnumerable<Card> cards, DepthLocation depthLocation, bool showParent = false, bool rotate = false)
        {
            bool changed = false;
            var views = GetComponentsInChildren<UICardView>();

            // A view is kept when its card is in the list or sits next to a listed card, and views
            // with no card are never removed. The query is lazy, so it is evaluated again by the
            // count below and by the removal loop.
            var viewsToRemove = views.Where(v => v.Card != null && !cards.Contains(v.Card) && !cards.Any(c => c.NextToLocation.Cards.Contains(v.Card)));
            
            // If all existing card views need to be removed, reset the depth manager container
            if (views.Count() == viewsToRemove.Count())
            {
                // Resets only when every view goes, which includes a location with no views at
                // all. For example, 3 views that are all removable reset the depths, but a single
                // view without a card keeps them.
                if (depthManageContainer != null)
                {
                    depthManageContainer.ResetDepths();
                }
            }

            foreach (var v in viewsToRemove)
            {
                UICardViewFactory.DestroyCardView(v);
                changed = true;
            }

            // Have to do this to get the updated children
            views = GetComponentsInChildren<UICardView>();

            var missingCards = cards.Where(c => !views.Any(v => v.Card == c));
            yield return StartCoroutine(AddCardViewsCoroutine(missingCards, rotate, showParent: showParent));
            
            // Only views that survived removal are refreshed here; views added by the coroutine
            // above are not in this array.
            foreach (var child in views)
            {
                child.RefreshDisplay(false);
            }
        }

        /// <summary>
        /// Depths are reset whenever exactly one view exists, before checking whether it shows this
        /// card; a card with no view is ignored.
        /// </summary>
        public void RemoveCardViewForCard(Card card)
        {
            var views = GetComponentsInChildren<UICardView>();

            if (views.Length == 1)
            {
                if (depthManageContainer != null)
                {
                    depthManageContainer.ResetDepths();
                }
            }

            var cardView = views.Where(v => v.Card == card).FirstOrDefault();
            if (cardView != null)
            {
                UICardViewFactory.DestroyCardView(cardView);
            }
        }

        /// <summary>
        /// Always destroys the first child, so the loop ends only if DestroyCardView takes that
        /// child out of the container immediately; depths are reset afterwards.
        /// </summary>
        public void RemoveAllCardViews()
        {
            var container = GetWidgetContainer();
            while (container.transform.childCount > 0)
            {
                var child = container.transform.GetChild(0);
                UICardViewFactory.DestroyCardView(child.GetComponent<UICardView>());
            }

            if (depthManageContainer != null)
            {
                depthManageContainer.ResetDepths();
            }
        }

        /// <summary>
        /// Starts and forgets the coroutine: the layout runs after two end-of-frame waits, and like
        /// any coroutine it stops if this object is deactivated or destroyed first.
        /// </summary>
        public void RefreshLayoutNextFrame(bool? clearHighlight = null)
        {
            StartCoroutine(RefreshLayout(clearHighlight));
        }

        public IEnumerator RefreshLayout(bool? clearHighlight = null)
        {
            // Wait a bunch of extra frames
            yield return waitForEndOfFrame;
            yield return waitForEndOfFrame;

            // Unity reports a destroyed component as equal to null, so this check skips the work
            // if the location was destroyed during the waits.
            if (this != null)
            {
                if (clearHighlight == null)
                {
                    clearHighlight = ClearHighlightOnRefresh;
                }

                // Collected before the ignore objects are deactivated, because
                // GetComponentsInChildren skips inactive objects and could not find them again to
                // reactivate them.
                var ignoreOnRepositionList = GetComponentsInChildren<UIIgnoreOnReposition>();
                var cards = GetComponentsInChildren<UICardView>();

                // Disable ignore scripts while calculating
                foreach (var child in ignoreOnRepositionList)
                {
                    child.gameObject.SetActive(false);
                }

                foreach (var cardView in cards)
                {
                    // When clearing, each card is set highlighted before the reposition and
                    // unhighlighted after it, so all cards end unhighlighted whatever their prior
                    // state; otherwise highlights are left as they were.
                    if (clearHighlight.Value)
                    {
                        cardView.SetHighlighted(true);
                    }
                }

                RepositionContainer();

                // Re-enable the ignore scripts
                foreach (var child in ignoreOnRepositionList)
                {
                    child.gameObject.SetActive(true);
                }

                foreach (var cardView in cards)
                {
                    if (clearHighlight.Value)
                    {
                        cardView.SetHighlighted(false);
                    }

                    cardView.MarkAsChanged();
                }

                if (scrollView != null)
                {
                    scrollView.ResetPosition();
                    // Must do this to force the spring constraint to use the new bounds, so it will immediately snap to within them.
                    scrollView.UpdatePosition();
                }

                // Searches from this object upward, then forces that panel to recompute anchors
                // and rebuild its draw calls.
                var panel = NGUITools.FindInParents<UIPanel>(gameObject);
                if (panel != null)
                {
                    panel.ResetAnchors();
                    panel.RebuildAllDrawCalls();
                    panel.SetDirty();
                    NGUITools.MarkParentAsChanged(panel.gameObject);

                    panel.Refresh();
                }

                if (scrollView != null)
                {
                    // The scroll view returns to the local origin before the main widget
                    // re-anchors.
                    scrollView.transform.localPosition = Vector2.zero;
                    if (mainWidget != null)
                    {
                        mainWidget.ResetAndUpdateAnchors();
                    }

                    // Yield once to let the scrollView resize itself, which makes sure the content is all laid out
                    yield return waitForEndOfFrame;
                    // The extra wait can again outlive the component, so destruction is checked
                    // before the scrollbars are updated.
                    if (this != null)
                    {
                        scrollView.UpdateScrollbars();
                    }
                }
            }
        }

        /// <summary>
        /// Only UITable and UIGrid containers are handled, with the table first; with neither
        /// assigned, this does nothing.
        /// </summary>
        public void RepositionContainer()
        {
            var container = GetWidgetContainer();
            if (container != null)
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
        }

        /// <summary>
        /// The table wins over the grid. Returns null when neither is set, and callers such as
        /// AddCardViewForCard and RemoveAllCardViews use the result without checking.
        /// </summary>
        public UIWidgetContainer GetWidgetContainer()
        {
            if (table != null)
            {
                return table;
            }
            else if (grid != null)
            {
                return grid;
            }

            return null;
        }

        /// <summary>
        /// Returns an array copy of the child list, or an empty list when no container is set, so
        /// callers can change children while iterating.
        /// </summary>
        public IEnumerable<Transform> GetContainerChildren()
        {
            if (table != null)
            {
                return table.GetChildList().ToArray();
            }
            else if (grid != null)
            {
                return grid.GetChildList().ToArray();
            }

            return new List<Transform>();
        }

        private Bounds CalculateBounds(Transform cardView)
        {
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(cardView, false);
            return bounds;
        }

        /// <summary>
        /// Only tables with zero columns place the view after the last child; other tables start at
        /// padding.x and grids at zero. For example, with padding.x 10 and a last child at x 100,
        /// width 150 and 2 next-to cards, the width becomes 150 - 2*20 = 110 and x becomes 100 +
        /// 110 + 10 = 220. A new view with 1 next-to card adds 20 more, giving 240.
        /// </summary>
        private Vector3 GetPositionForNextChild(Transform nextChild)
        {
            // Horizontal units reserved for each card shown next to a view.
            float spaceToLeaveForNextToCard = 20;

            Vector3 pos = Vector3.zero;

            if (table != null)
            {
                pos.x += table.padding.x;

                // Add space after last child, if any, but only if this is not an NGUI grid, which handles all children itself.
                if (table.transform.childCount > 0 && table.columns == 0)
                {
                    var lastChild = table.transform.GetChild(table.transform.childCount - 1);
                    if (lastChild != null)
                    {
                        // Overwrites the padding offset set above, so y and z are copied from the
                        // last child as well.
                        pos = lastChild.localPosition;

                        var bounds = CalculateBounds(lastChild);
                        float lastChildWidth = Mathf.Round(bounds.size.x);

                        var cardView = lastChild.GetComponent<UICardView>();
                        if (cardView != null && cardView.NextToCardLocation != null)
                        {
                            lastChildWidth -= spaceToLeaveForNextToCard * cardView.NextToCardLocation.GetOrderedCardViews().Count();
                        }

                        pos.x += (lastChildWidth + table.padding.x);
                    }
                }
            }

            var nextChildCardView = nextChild.GetComponent<UICardView>();
            if (nextChildCardView != null && nextChildCardView.NextToCardLocation != null)
            {
                pos.x += spaceToLeaveForNextToCard * nextChildCardView.NextToCardLocation.GetOrderedCardViews().Count();
            }

            return pos;
        }

        /// <summary>
        /// Returns card views in the container's child order, skipping children without a
        /// UICardView; each call builds a new list.
        /// </summary>
        public IEnumerable<UICardView> GetOrderedCardViews()
        {
            var widgetContainer = GetContainerChildren();
            var cardViews = new List<UICardView>();

            foreach (var child in widgetContainer)
            {
                var cardView = child.GetComponent<UICardView>();
                if (cardView != null)
                {
                    cardViews.Add(cardView);
                }
            }

            return cardViews;
        }

        /// <summary>
        /// The hint panel follows the flag even without a depth container. AddMissingComponent
        /// reuses a handler already on the container instead of adding a second one.
        /// </summary>
        public void MakeAvailableForDrop(bool available)
        {
            if (HintPanel != null)
            {
                HintPanel.gameObject.SetActive(available);
            }
            if (depthManageContainer != null)
            {
                if (available)
                {
                    dropHandler = NGUITools.AddMissingComponent<UICardLocationDropHandler>(depthManageContainer.gameObject);
                }
                else if (dropHandler != null)
                {
                    // Only the handler recorded by this instance is destroyed; a repeated false
                    // call finds it null and does nothing.
                    Destroy(dropHandler);
                    dropHandler = null;
                }
            }
        }

        /// <summary>
        /// Applies to the table and grid alike, unlike GetWidgetContainer, which prefers the table.
        /// </summary>
        public void SetSmoothAnimation(bool smooth)
        {
            if (table != null)
            {
                table.animateSmoothly = smooth;
            }
            if (grid != null)
            {
                grid.animateSmoothly = smooth;
            }
        }

    }
}
