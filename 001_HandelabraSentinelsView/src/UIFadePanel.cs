/*
 * Fades an NGUI panel's alpha with HOTween, easing in and out cubically, using durations from
 * GameConstants. FadeIn activates the panel and then tweens it to fadeMax. FadeOut ends with the
 * panel deactivated, and StartFadeOut does nothing when the panel is already inactive.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

namespace Handelabra.Sentinels.View
{
	public class UIFadePanel : MonoBehaviour
	{
		public UIPanel fadePanel;
		public float fadeMax;
		public float fadeMin;

		public void StartFadeIn()
		{
			fadePanel.gameObject.SetActive(true);
			this.StartCoroutine(FadeIn());
		}

		public void StartFadeOut()
		{
			if (fadePanel.gameObject.activeSelf)
			{
				this.StartCoroutine(FadeOut());
			}
		}
		public IEnumerator FadeIn()
		{
			fadePanel.gameObject.SetActive(true);
			float tweenDuration = GameConstants.FadeInDuration;
			float targetAlpha = fadeMax;
			
			// Waiting on the nested coroutine makes FadeIn finish only once the tween completes.
			yield return this.StartCoroutine(HOTween.To(fadePanel, tweenDuration, new TweenParms().Prop("alpha", targetAlpha).Ease(EaseType.EaseInOutCubic)).
				WaitForCompletion());
		}
		public IEnumerator FadeOut()
		{
			if (fadePanel.gameObject.activeInHierarchy)
			{
				float tweenDuration = GameConstants.FadeOutDuration;
				float targetAlpha = fadeMin;
				
				yield return this.StartCoroutine(HOTween.To(fadePanel, tweenDuration, new TweenParms().Prop("alpha", targetAlpha).Ease(EaseType.EaseInOutCubic)).
				WaitForCompletion());
			}
			else
			{
				// An inactive panel skips the tween, and its alpha jumps to fadeMin so the next
				// fade-in starts from the minimum.
				fadePanel.alpha = fadeMin;
			}
			
			fadePanel.gameObject.SetActive(false);
		}
	}
}
