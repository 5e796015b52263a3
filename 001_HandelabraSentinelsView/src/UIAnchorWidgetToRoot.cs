/*
 * Stretches the assigned widget over the whole scene by anchoring all four of its edges to the
 * first UIRoot found. OnSpawned is not a built-in Unity message, so the anchoring happens only
 * when another component calls or sends it by name.
 */
using Handelabra;
using Handelabra.Sentinels.Engine;
using System;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIAnchorWidgetToRoot : MonoBehaviour
	{
        public UIWidget widget;

        // Use this for initialization
        private void OnSpawned()
        {
            UIRoot Root = UnityEngine.Object.FindObjectOfType<UIRoot>();

            this.widget.topAnchor.target = Root.transform;
            // Top and right use relative 1 and bottom and left use relative 0, with no pixel
            // offsets. Each edge therefore lands on the matching edge of the root, and the widget
            // tracks the root's size.
            this.widget.topAnchor.relative = 1.0f;
            this.widget.topAnchor.absolute = 0;

            this.widget.bottomAnchor.target = Root.transform;
            this.widget.bottomAnchor.relative = 0.0f;
            this.widget.bottomAnchor.absolute = 0;

            this.widget.leftAnchor.target = Root.transform;
            this.widget.leftAnchor.relative = 0.0f;
            this.widget.leftAnchor.absolute = 0;

            this.widget.rightAnchor.target = Root.transform;
            this.widget.rightAnchor.relative = 1.0f;
            this.widget.rightAnchor.absolute = 0;

            // Makes the widget rebind to the newly set anchor targets.
            this.widget.ResetAnchors();
        }
	}

}
