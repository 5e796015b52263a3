using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Clicking removes objectToRemove, and the table or grid it sat in lays out the rest again.
    /// </summary>
    public class RemoveOnClick : MonoBehaviour
    {
        public Transform objectToRemove;

        void OnClick()
        {
            Transform parent = objectToRemove.parent;
            // Detached first, so the layout below no longer counts it before Destroy takes effect.
            objectToRemove.parent = null;
            Destroy(objectToRemove.gameObject);

            if (parent != null)
            {
                UITable table = parent.GetComponent<UITable>();
                if (table != null)
                {
                    table.repositionNow = true;
                }
                UIGrid grid = parent.GetComponent<UIGrid>();
                if (grid != null)
                {
                    grid.repositionNow = true;
                }
            }
        }
    }
}
