/*
 * A card body entry holding its widget, label and bottom marker; while the label's anchors update
 * every frame, it waits one frame, then switches them to update only on enable.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UICardBodyItem : MonoBehaviour
    {
        public UIWidget widget;
        public Transform bottom;
        public UILabel label;
        /// <summary>
        /// A value of 1 means the first qualifying LateUpdate only counts down, and the second one
        /// switches the mode.
        /// </summary>
        private int _anchorCountdown = 1;

        // Use this for initialization
        public void Start()
        {

        }

        void LateUpdate()
        {
            if (label != null && label.updateAnchors == UIRect.AnchorUpdate.OnUpdate)
            {
                if (_anchorCountdown <= 0)
                {
                    label.updateAnchors = UIRect.AnchorUpdate.OnEnable;
                    label.ResetAndUpdateAnchors();
                }
                else
                    _anchorCountdown--;
            }
        }
    }
}
