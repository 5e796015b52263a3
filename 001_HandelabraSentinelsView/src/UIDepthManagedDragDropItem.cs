using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// A drag and drop item whose widgets are drawn at a depth its container hands out; picking
    /// it up brings it to the top of its container, and it can be made not draggable.
    /// </summary>
    public class UIDepthManagedDragDropItem : UIDragDropItem
    {
        [System.NonSerialized]
        public bool interactable = true;

        [System.NonSerialized]
        private int _depth;

        /// <summary>
        /// The base depth of the item; every UIWidgetRelativeDepthUnit tied to it draws at this
        /// depth plus its own offset.
        /// </summary>
        public int depth
        {
            get
            {
                return _depth;
            }
            set
            {
                _depth = value;
                foreach (UIWidgetRelativeDepthUnit unit in GetComponentsInChildren<UIWidgetRelativeDepthUnit>(true))
                {
                    if (unit.depthItem == this)
                    {
                        unit.UpdateDepth();
                    }
                }
            }
        }

        protected override void OnDragStart()
        {
            if (interactable)
            {
                base.OnDragStart();
            }
        }

        protected override void OnDragDropStart()
        {
            // The dragged item is drawn above the rest of its container.
            UIDepthManagedDragDropContainer container = GetComponentInParent<UIDepthManagedDragDropContainer>();
            if (container != null)
            {
                container.AddDepthManagedItemToTop(gameObject);
            }
            base.OnDragDropStart();
        }
    }
}
