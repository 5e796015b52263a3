// Stand-in for HOTween's PlugQuaternion: tweens a rotation through Euler angles, so that with Beyond360
// it can turn more than a full circle on the way to its end rotation.
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugQuaternion : Core.ABSTweenPlugin
	{
		readonly Vector3 endEuler;
		bool beyond360;

		public PlugQuaternion(Vector3 endEuler) { this.endEuler = endEuler; }

		public PlugQuaternion Beyond360() { beyond360 = true; return this; }

		internal override object Evaluate(object start, float t)
		{
			Quaternion from = (Quaternion)start;
			if (!beyond360) return Quaternion.SlerpUnclamped(from, Quaternion.Euler(endEuler), t);
			Vector3 a = from.eulerAngles;
			return Quaternion.Euler(Vector3.LerpUnclamped(a, endEuler, t));
		}
	}
}

namespace Holoville.HOTween.Plugins.Core
{
	/// <summary>Base of the plugins: a value that works out the property at a point of the tween.</summary>
	public abstract class ABSTweenPlugin
	{
		internal abstract object Evaluate(object start, float t);
	}
}
