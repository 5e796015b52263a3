// Stand-in for NGUI's EventDelegate: a callback held in a widget's list (onClick, onChange, onSubmit...),
// made from a delegate or from a script and the name of its public method (as the editor wires buttons).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	/// <summary>The values the editor set for the method's arguments, in order (the rest take their defaults).</summary>
	public object[] parameters;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (ReferenceEquals(target, null) || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
		if (m == null) { Debug.LogError("EventDelegate: " + target.GetType() + " has no public method " + methodName); return false; }
		if (!m.IsStatic && target == null) return false;
		ParameterInfo[] ps = m.GetParameters();
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) args[i] = parameters != null && i < parameters.Length ? parameters[i] : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
		object result = m.Invoke(target, args);
		if (result is System.Collections.IEnumerator) target.StartCoroutine((System.Collections.IEnumerator)result);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// NGUI removes a oneShot delegate from the list once it has run; this stub has no oneShot,
		// so every delegate stays in the list and runs on each call.
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
			foreach (EventDelegate del in list)
				if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Add(list, del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null && ev != null && !list.Contains(ev)) list.Add(ev);
	}

	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (mCallback != null || d.mCallback != null) return mCallback == d.mCallback;
		return target == d.target && methodName == d.methodName;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (methodName ?? "").GetHashCode(); }
}
