/*
 * Keeps a UITexture aspect-filled every frame and tints it with a TweenColor. Enabling plays the
 * tween in reverse, and disabling plays it forward.
 */
using UnityEngine;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIRenderTexturePanel : MonoBehaviour
	{
		// The texture of the panel
		public UITexture texture;
		public TweenColor tweenColor;
		public RenderTexture AssociatedRenderTexture;
		public Camera AssociatedCamera;

		public List<RenderTexture> renderTextures = new List<RenderTexture> ();

		#region MonoBehaviour Functions

		void Awake(){

		}

		void Start ()
		{

		}

		// Update is called once per frame
		void Update ()
		{
			// Runs every frame, so the fit is applied again whenever sizes change.
			texture.AspectFill();
		}

		#endregion

		/// <summary>
		/// Only the tint changes here; the render texture and camera fields are left alone.
		/// </summary>
		public void SetRenderTextureEnabled(bool isEnabled, bool animated)
		{
			SetTint (isEnabled, animated);
		}

		public void SetTint(bool isEnabled, bool animated)
		{
			if (isEnabled)
            {
				tweenColor.PlayReverse();
			}
			else
            {
				tweenColor.PlayForward();
			}
		}
	}
}
