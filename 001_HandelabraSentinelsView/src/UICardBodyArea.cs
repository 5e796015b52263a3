using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The text area of a card: body items are stacked top to bottom in the order they are added,
    /// each spanning the area's width and hanging from the bottom of the one before.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(UIWidgetRelativeDepthUnit))]
    public class UICardBodyArea : MonoBehaviour
    {
        [System.NonSerialized]
        private List<UICardBodyItem> _items = new List<UICardBodyItem>();

        public void AddItem(UICardBodyItem item)
        {
            item.transform.parent = transform;
            NGUITools.MarkParentAsChanged(item.gameObject);

            UIWidget widget = item.widget;
            widget.leftAnchor.target = transform;
            widget.leftAnchor.relative = 0f;
            widget.leftAnchor.absolute = 0;
            widget.rightAnchor.target = transform;
            widget.rightAnchor.relative = 1f;
            widget.rightAnchor.absolute = 0;

            // The first item hangs from the top of the area, later ones from the previous item's
            // bottom marker.
            if (_items.Count == 0)
            {
                widget.topAnchor.target = transform;
                widget.topAnchor.relative = 1f;
            }
            else
            {
                UICardBodyItem previous = _items[_items.Count - 1];
                widget.topAnchor.target = previous.bottom != null ? previous.bottom : previous.transform;
                widget.topAnchor.relative = 0f;
            }
            widget.topAnchor.absolute = 0;
            widget.ResetAndUpdateAnchors();

            _items.Add(item);
        }

        public void DespawnCardBodyItems()
        {
            // Items are found in the hierarchy as well, so ones placed in the prefab go too.
            foreach (UICardBodyItem item in GetComponentsInChildren<UICardBodyItem>(true))
            {
                if (!_items.Contains(item))
                {
                    _items.Add(item);
                }
            }
            foreach (UICardBodyItem item in _items)
            {
                if (item != null)
                {
                    // Detached at once so the next items are laid out without it.
                    item.transform.parent = null;
                    Destroy(item.gameObject);
                }
            }
            _items.Clear();
        }
    }
}
