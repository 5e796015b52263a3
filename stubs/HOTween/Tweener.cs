// Stand-in for HOTween's Tweener: one running tween; WaitForCompletion is a coroutine that ends when it ends.
using System.Collections;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly System.Collections.Generic.List<Core.PropertyTween> props;
		float elapsed;
		bool started;

		public bool isComplete { get; private set; }

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			// Each tween keeps its own start values, so one TweenParms can serve several targets.
			props = parms.props.ConvertAll(p => p.Copy());
		}

		internal void Step(float dt)
		{
			// A tween on a destroyed Unity object stops quietly.
			if (target is Object && !(Object)target) { Kill(); return; }
			elapsed += dt;
			if (elapsed < parms.delay) return;
			if (!started)
			{
				started = true;
				foreach (Core.PropertyTween p in props) p.Start(target);
			}
			float t = duration > 0f ? Mathf.Clamp01((elapsed - parms.delay) / duration) : 1f;
			float eased = Core.Easing.Apply(parms.ease, t);
			foreach (Core.PropertyTween p in props) p.Apply(target, eased, parms.pixelPerfect);
			if (t >= 1f) Kill();
		}

		public void Kill()
		{
			isComplete = true;
			HOTween.tweens.Remove(this);
		}

		public IEnumerator WaitForCompletion()
		{
			while (!isComplete) yield return null;
		}
	}
}
