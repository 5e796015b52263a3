// Stand-in for HOTween's core: one named field or property of the target moved from its start value to
// the end value (floats, ints, vectors, colours, rects, rotations, or a plugin such as PlugQuaternion).
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	internal class PropertyTween
	{
		readonly string name;
		readonly object endVal;
		readonly bool relative;
		MemberInfo member;
		object start;
		object end;

		internal PropertyTween(string name, object endVal, bool relative)
		{
			this.name = name;
			this.endVal = endVal;
			this.relative = relative;
		}

		internal PropertyTween Copy()
		{
			return new PropertyTween(name, endVal, relative);
		}

		internal void Start(object target)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Type type = target.GetType();
			member = (MemberInfo)type.GetProperty(name, flags) ?? type.GetField(name, flags);
			// Like HOTween, a name the target does not have is reported and left out of the tween.
			if (member == null)
			{
				Debug.LogWarning("HOTween: " + type.Name + " has no field or property " + name);
				return;
			}
			start = Get(target);
			end = relative && !(endVal is Plugins.Core.ABSTweenPlugin) ? Add(start, endVal) : endVal;
		}

		internal void Apply(object target, float t, bool pixelPerfect)
		{
			if (member == null)
			{
				return;
			}
			Set(target, t >= 1f && !(end is Plugins.Core.ABSTweenPlugin) ? Convert(end, start) : Lerp(start, end, t, pixelPerfect));
		}

		static object Add(object a, object b)
		{
			if (a is Vector3)
			{
				return (Vector3)a + (Vector3)b;
			}
			if (a is Vector2)
			{
				return (Vector2)a + (Vector2)b;
			}
			if (a is Color)
			{
				Color x = (Color)a, y = (Color)b;
				return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
			}
			if (a is int)
			{
				return (int)a + System.Convert.ToInt32(b);
			}
			return System.Convert.ToSingle(a) + System.Convert.ToSingle(b);
		}

		/// <summary>The end value in the start value's type (an int end for a float property, and so on).</summary>
		static object Convert(object end, object start)
		{
			if (start is float)
			{
				return System.Convert.ToSingle(end);
			}
			if (start is int)
			{
				return System.Convert.ToInt32(end);
			}
			return end;
		}

		static object Lerp(object a, object b, float t, bool round)
		{
			if (b is Plugins.Core.ABSTweenPlugin)
			{
				return ((Plugins.Core.ABSTweenPlugin)b).Evaluate(a, t);
			}
			if (a is Vector3)
			{
				return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t);
			}
			if (a is Vector2)
			{
				Vector2 x = (Vector2)a, y = (Vector2)b;
				return new Vector2(x.x + (y.x - x.x) * t, x.y + (y.y - x.y) * t);
			}
			if (a is Color)
			{
				Color x = (Color)a, y = (Color)b;
				return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
			}
			if (a is Quaternion)
			{
				return Quaternion.SlerpUnclamped((Quaternion)a, (Quaternion)b, t);
			}
			if (a is Rect)
			{
				Rect x = (Rect)a, y = (Rect)b;
				return new Rect(x.x + (y.x - x.x) * t, x.y + (y.y - x.y) * t, x.width + (y.width - x.width) * t, x.height + (y.height - x.height) * t);
			}
			// Every type without a branch above is read as a number here, so a Vector4 property,
			// which HOTween tweens with its own plugin, throws on this conversion.
			float from = System.Convert.ToSingle(a), to = System.Convert.ToSingle(b);
			float v = from + (to - from) * t;
			if (a is int)
			{
				return (int)Math.Round(v);
			}
			return round ? (float)Math.Round(v) : v;
		}

		object Get(object target)
		{
			return member is PropertyInfo ? ((PropertyInfo)member).GetValue(target) : ((FieldInfo)member).GetValue(target);
		}

		void Set(object target, object value)
		{
			if (member is PropertyInfo)
			{
				((PropertyInfo)member).SetValue(target, value);
			}
			else
			{
				((FieldInfo)member).SetValue(target, value);
			}
		}
	}

	/// <summary>The ease curves: t (0..1) of the time to 0..1 of the way.</summary>
	internal static class Easing
	{
		internal static float Apply(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInQuad:
					return t * t;
				case EaseType.EaseOutQuad:
					return 1f - (1f - t) * (1f - t);
				case EaseType.EaseInOutQuad:
					return InOut(t, 2);
				case EaseType.EaseInCubic:
					return t * t * t;
				case EaseType.EaseOutCubic:
					return 1f - Mathf.Pow(1f - t, 3f);
				case EaseType.EaseInOutCubic:
					return InOut(t, 3);
				case EaseType.EaseInQuart:
					return t * t * t * t;
				case EaseType.EaseOutQuart:
					return 1f - Mathf.Pow(1f - t, 4f);
				case EaseType.EaseInOutQuart:
					return InOut(t, 4);
				default:
					return t;
			}
		}

		static float InOut(float t, int power)
		{
			return t < 0.5f ? Mathf.Pow(2f * t, power) / 2f : 1f - Mathf.Pow(2f - 2f * t, power) / 2f;
		}
	}
}
