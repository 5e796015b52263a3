// Stand-in for HOTween's HOTween: starts tweens that set named fields or properties of an object over
// frame time, stepped once a frame by a hidden driver object.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		static Driver driver;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener(target, duration, parms);
			tweens.Add(t);
			EnsureDriver();
			return t;
		}

		public static Tweener To(object target, float duration, string propName, object endVal)
		{
			return To(target, duration, new TweenParms().Prop(propName, endVal));
		}

		public static Tweener To(object target, float duration, string propName, object endVal, bool isRelative, EaseType easeType, float delay)
		{
			return To(target, duration, new TweenParms().Prop(propName, endVal, isRelative).Ease(easeType).Delay(delay));
		}

		/// <summary>Stops every tween where it is; returns how many were stopped.</summary>
		public static int Kill()
		{
			int n = tweens.Count;
			foreach (Tweener t in tweens.ToArray()) t.Kill();
			return n;
		}

		static void EnsureDriver()
		{
			if (driver != null) return;
			GameObject go = new GameObject("HOTween");
			Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<Driver>();
		}

		internal static void Step(float dt)
		{
			foreach (Tweener t in tweens.ToArray())
				if (!t.isComplete) t.Step(dt);
		}

		class Driver : MonoBehaviour
		{
			void Update() { Step(Time.deltaTime); }
		}
	}
}
