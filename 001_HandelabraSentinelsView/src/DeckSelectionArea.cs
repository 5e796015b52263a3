/*
 * Keeps the row of chosen deck cards for one setup area, laid out by an NGUI grid whose children
 * are the card views. Views arrive through AddItem or ReturnCardView, which reparent them and set
 * NeedReposition. Update turns that flag into a grid reposition, and the grid's onReposition
 * callback runs OnGridReposition. That pass sends views whose cards the source area no longer
 * lists to whichever other area accepts them, then resizes the cells so the selected cards spread
 * across the width of MaxItems cards. CanMoveItem and MoveItem let a card trade places with a
 * horizontal neighbour.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class DeckSelectionArea : MonoBehaviour
    {
        public UIGrid Grid;

        public AvailableDecksArea SourceArea;

        /// <summary>
        /// Number of card widths the row spans; OnGridReposition divides it among the selected
        /// cards to get each cell's width.
        /// </summary>
        public int MaxItems;

        public UIDepthManagedDragDropContainer depthManageContainer;

        public UICardLocationDropHandler dropHandler;

        /// <summary>
        /// Set whenever the layout is stale; Update consumes and clears it, so several requests in
        /// one frame cause a single reposition.
        /// </summary>
        public bool NeedReposition;

        /// <summary>
        /// Identifiers are the names of the grid's child GameObjects, in the grid's child order; a
        /// fresh list is built on every read.
        /// </summary>
        public IEnumerable<string> SelectedIdentifiers
        {
            get
            {
                List<string> result = new List<string>();
                foreach (Transform thing in Grid.GetChildList())
                {
                    result.Add(thing.name);
                }
                return result;
            }
        }

        public IEnumerable<Card> SelectedCards
        {
            get
            {   
                List<Card> result = new List<Card>();
                foreach (Transform thing in Grid.GetChildList())
                {
                    // Expects every grid child to carry a UICardView.
                    UICardView card = thing.GetComponent<UICardView>();
                    result.Add(card.Card);
                }
                return result;
            }
        }

        public IEnumerable<GameSetupCardView> SelectedGameSetupCardViews
        {
            // The Select is lazy, so GetComponent runs each time the result is enumerated, over
            // the children as they were when the property was read.
            get { return Grid.GetChildList().ToArray().Select(t => t.GetComponent<GameSetupCardView>()); }
        }

        private void Start()
        {
            // From here on every grid reposition, including those triggered by Update, runs
            // OnGridReposition.
            Grid.onReposition += OnGridReposition;
        }

        private void Update()
        {
            // We do this on Update() because the Grid won't update its position when being animated
            if (NeedReposition)
            {
                // The grid then repositions and raises onReposition, so OnGridReposition can set
                // the flag again if it changes the cell width; the cycle settles once the width
                // stops changing.
                Grid.repositionNow = true;
                NeedReposition = false;
            }
        }

        private void OnGridReposition()
        {   
            // Check for any cards that don't belong in the selection area anymore.
            // These can occur when dealing with multiple client updates at the same time.
            List<Transform> selectedViews = Grid.GetChildList();
            if (selectedViews.Count > 0)
            {
                IEnumerable<UICardView> currentCardViews = selectedViews.ToArray().Select(t => t.GetComponent<UICardView>());
                // A view is out of place when its card is not among the source area's available
                // cards.
                IEnumerable<UICardView> incorrectCardViews = currentCardViews.Where(v => !SourceArea.AvailableCards.Contains(v.Card));

                foreach (UICardView incorrectCardView in incorrectCardViews)
                {
                    Debug.Log("Found wrong view in selection area: " + incorrectCardView);
                    foreach (AvailableDecksArea area in SourceArea.OtherAreas)
                    {
                        // The view goes to the first other area whose source lists its card;
                        // ReturnCardView reparents it there, and this grid needs another layout
                        // pass.
                        if (area.SelectionArea.ReturnCardView(incorrectCardView))
                        {   
                            Debug.Log("Returned view!");
                            NeedReposition = true;
                            break;
                        }
                    }
                }
            }

            // Update what cards each card in the selection area is showing, and
            // remove any drag restriction
            selectedViews = Grid.GetChildList();
            foreach (Transform thing in selectedViews)
            {
                UIDragDropItem dragDropItem = thing.GetComponent<UIDragDropItem>();
                dragDropItem.restriction = UIDragDropItem.Restriction.None;

                UIShowFullCard showFullCard = thing.GetComponent<UIShowFullCard>();
                // Every selected card gets the whole selected row as its context, so the full-card
                // view can step through its neighbours.
                showFullCard.ContextCardViews = selectedViews.ToArray().Select(x => x.GetComponent<UICardView>());
            }

            const float selectedColumnWidth = 120f; // width of a card, default is 120
            float cellWidth;
            if (selectedViews.Count == 0)
            {
                cellWidth = selectedColumnWidth;
            }
            else
            {
                // Example: with MaxItems 4 and 2 selected cards each cell is 120 * 4 / 2 = 240
                // wide, so fewer cards spread out to fill the same row; with none selected the
                // width stays 120.
                cellWidth = selectedColumnWidth * ((float)MaxItems / selectedViews.Count);
            }

            // Only a real change asks for another pass, which keeps OnGridReposition from
            // requesting repositions forever.
            if (cellWidth != Grid.cellWidth)
            {
                Grid.cellWidth = cellWidth;
                NeedReposition = true;
            }
        }

        public bool ReturnCardView(UICardView cardView)
        {
            // Refuses views whose card this area's source does not list, which lets
            // OnGridReposition try each other area in turn.
            if (SourceArea.AvailableCards.Contains(cardView.Card))
            {
                AddItem(cardView.transform);
                return true;
            }
            return false;
        }

        public void AddItem(Transform item)
        {
            item.parent = Grid.transform;
            // Tells NGUI the widget's parent changed so it re-finds its panel under the grid.
            NGUITools.MarkParentAsChanged(item.gameObject);
            if (depthManageContainer != null)
            {
                // Optional; when set, the added item is drawn above the others.
                depthManageContainer.AddDepthManagedItemToTop(item.gameObject);
            }
            NeedReposition = true;
        }

        public bool CanMoveItem(Transform item, int direction)
        {
            // Sorting by local x gives the on-screen left-to-right order, which can differ from
            // the child order.
            var children = Grid.GetChildList().OrderBy(t => t.localPosition.x);
            if (children != null && children.IndexOf(item).HasValue)
            {
                int itemIndex = children.IndexOf(item).Value;
                // Only -1 and 1 can succeed: -1 needs a card to the left and 1 a card to the
                // right, so the leftmost card can't go left and the rightmost can't go right.
                return direction == -1 && itemIndex > 0 || direction == 1 && itemIndex < children.Count() - 1;
            }
            return false;
        }

        public void MoveItem(Transform item, int direction, EventDelegate swapFinished)
        {
            var children = Grid.GetChildList().OrderBy(t => t.localPosition.x);
            if (children != null && children.IndexOf(item).HasValue)
            {
                int itemIndex = children.IndexOf(item).Value;
                if (direction == -1 && itemIndex > 0 || direction == 1 && itemIndex < children.Count() - 1)
                {
                    // Example: cards at x 0, 120 and 240 with the item at 120 and direction -1
                    // give index 1, so it swaps with the card at 0.
                    Transform swapItem = children.ElementAt(itemIndex + direction);
                    if (swapItem != null)
                    {
                        NGUITools.AddMissingComponent<TweenPosition>(item.gameObject);
                        NGUITools.AddMissingComponent<TweenPosition>(swapItem.gameObject);

                        float oldItemRel = item.transform.localPosition.x;
                        float newItemRel = swapItem.transform.localPosition.x;

                        // The two cards trade x positions and keep their own y and z.
                        Vector3 oldItem = new Vector3(newItemRel, item.transform.localPosition.y,  item.transform.localPosition.z);
                        Vector3 newItem = new Vector3(oldItemRel, swapItem.transform.localPosition.y, swapItem.transform.localPosition.z);

                        // Both tweens take 0.15 seconds; only the moved item's tween reports back
                        // through swapFinished.
                        TweenPosition.Begin(item.gameObject, 0.15f, oldItem).AddOnFinished(swapFinished);
                        TweenPosition.Begin(swapItem.gameObject, 0.15f, newItem);
                    }
                }
            }
        }
    }
}
