// Stand-in for HOTween's TweenParms: the properties to tween (by name, to a value, or by a relative amount),
// the ease and the delay.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<Core.PropertyTween> props = new List<Core.PropertyTween>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal bool pixelPerfect;

		public TweenParms Prop(string propName, object endVal) { return Prop(propName, endVal, false); }

		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			props.Add(new Core.PropertyTween(propName, endVal, isRelative));
			return this;
		}

		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float delay) { this.delay = delay; return this; }

		/// <summary>Rounds tweened numbers to whole values.</summary>
		public TweenParms PixelPerfect() { pixelPerfect = true; return this; }
	}
}
