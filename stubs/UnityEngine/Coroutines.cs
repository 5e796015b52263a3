// Stands in for Unity's engine API: coroutines (Coroutine, the yield instructions, AsyncOperation)
// and the stepping Unity does of them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return this.done; } }
		/// <summary>
		/// Goes straight from 0 to 1 here, while Unity's progress rises in steps as the load
		/// proceeds.
		/// </summary>
		public float progress { get { return this.done ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool finished;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal int waitKind;          // 0 next frame, 1 time, 2 end of frame, 3 operation/WWW, 4 another coroutine
		internal float resumeAt;
		internal int yieldFrame;
		internal object waitObject;
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void Step(Coroutine co)
		{
			while (!co.finished)
			{
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (co.finished) return;
				if (!more) { Finish(co); return; }
				object y = co.routine.Current;
				co.waitObject = y;
				co.yieldFrame = Time.frameCount;
				if (y is IEnumerator)
				{
					Coroutine child = Start(co.owner, (IEnumerator)y, null);
					if (child == null || child.finished) continue;
					co.waitKind = 4;
					child.waiters.Add(co);
					return;
				}
				if (y is Coroutine)
				{
					Coroutine other = (Coroutine)y;
					if (other.finished || !running.Contains(other)) continue;
					co.waitKind = 4;
					other.waiters.Add(co);
					return;
				}
				if (y is WaitForSeconds) { co.waitKind = 1; co.resumeAt = Time.time + ((WaitForSeconds)y).seconds; return; }
				if (y is WaitForEndOfFrame) { co.waitKind = 2; return; }
				if (y is AsyncOperation || y is WWW) { co.waitKind = 3; return; }
				co.waitKind = 0;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.finished = true;
			running.Remove(co);
			Coroutine[] waiters = co.waiters.ToArray();
			co.waiters.Clear();
			foreach (Coroutine w in waiters)
				if (!w.finished) Step(w);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in running.ToArray())
				if (co.owner == (object)owner && match(co))
				{
					co.finished = true;
					running.Remove(co);
				}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.finished) return false;
			if (endOfFrame) return co.waitKind == 2;
			if (co.yieldFrame >= Time.frameCount) return false;
			switch (co.waitKind)
			{
				case 0: return true;
				case 1: return Time.time >= co.resumeAt;
				case 3: return co.waitObject is WWW ? ((WWW)co.waitObject).isDone : ((AsyncOperation)co.waitObject).isDone;
				default: return false;
			}
		}

		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in running.ToArray())
				if (Ready(co, endOfFrame)) Step(co);
		}

		internal static void Clear() { running.Clear(); }
	}
}
