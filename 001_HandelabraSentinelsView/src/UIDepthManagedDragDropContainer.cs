using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Hands out depths to the objects it holds: each one added to the top is drawn above all
    /// earlier ones, each one added to the bottom below them.
    /// </summary>
    public class UIDepthManagedDragDropContainer : MonoBehaviour
    {
        /// <summary>
        /// The depth given to the most recent object added to the top.
        /// </summary>
        public int topDepth;

        /// <summary>
        /// The room between two objects, enough for the widgets layered inside one card.
        /// </summary>
        public int depthStep = 50;

        [System.NonSerialized]
        private int _bottomDepth;

        public void AddDepthManagedItemToTop(GameObject go)
        {
            topDepth += depthStep;
            SetDepth(go, topDepth);
        }

        public void AddDepthManagedItemToBottom(GameObject go)
        {
            _bottomDepth -= depthStep;
            SetDepth(go, _bottomDepth);
        }

        public void ResetDepths()
        {
            topDepth = 0;
            _bottomDepth = 0;
        }

        private void SetDepth(GameObject go, int depth)
        {
            UIDepthManagedDragDropItem item = go.GetComponent<UIDepthManagedDragDropItem>();
            if (item != null)
            {
                item.depth = depth;
            }
            // Units not tied to an item (such as on a full card without a drag item) are placed
            // directly.
            foreach (UIWidgetRelativeDepthUnit unit in go.GetComponentsInChildren<UIWidgetRelativeDepthUnit>(true))
            {
                if (unit.depthItem == null)
                {
                    unit.SetBaseDepth(depth);
                }
            }
        }
    }
}
