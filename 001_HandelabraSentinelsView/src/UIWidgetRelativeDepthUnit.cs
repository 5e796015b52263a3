using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Keeps a widget's depth relative to a depth-managed item: the depth the widget was given in
    /// its prefab becomes an offset added to the item's depth, so a card's widgets stay in order
    /// among themselves while the card moves above or below other cards.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class UIWidgetRelativeDepthUnit : MonoBehaviour
    {
        public UIDepthManagedDragDropItem depthItem;

        [System.NonSerialized]
        private UIWidget _widget;

        [System.NonSerialized]
        private int _relativeDepth;

        [System.NonSerialized]
        private int? _baseDepth;

        /// <summary>
        /// Takes the offset from the widget's current depth, once; a unit without an item is tied
        /// to the nearest one above it.
        /// </summary>
        public void Initialize()
        {
            if (_widget == null)
            {
                _widget = GetComponent<UIWidget>();
                _relativeDepth = _widget.depth;
                if (depthItem == null)
                {
                    depthItem = GetComponentInParent<UIDepthManagedDragDropItem>();
                }
            }
        }

        void Start()
        {
            // Units tied to an item after it was placed (added later, or given another item) take
            // its depth here.
            UpdateDepth();
        }

        /// <summary>
        /// Used by a container for objects that have no drag item of their own.
        /// </summary>
        public void SetBaseDepth(int baseDepth)
        {
            _baseDepth = baseDepth;
            UpdateDepth();
        }

        public void UpdateDepth()
        {
            Initialize();
            int? baseDepth = depthItem != null ? depthItem.depth : _baseDepth;
            if (baseDepth.HasValue)
            {
                _widget.depth = baseDepth.Value + _relativeDepth;
            }
        }
    }
}
