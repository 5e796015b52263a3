// Stand-in for Unity's player: the frame loop and the input. Unity runs frames and turns the mouse and keyboard into
// NGUI events; here typed commands (click, rightclick, doubleclick, call, drag, type, key, hold, wait) do that, and
// after each one frames run until the screen settles and the screen is printed as text.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityPlayer
{
	public class Player
	{
		/// <summary>The game time of one frame; the screen counts as settled once it stays the same for SettleSeconds
		/// of game time; one command runs at most MaxSeconds.</summary>
		public float Step = 1f / 30f, SettleSeconds = 10f, MaxSeconds = 300f;
		public readonly List<string> Errors = new List<string>();

		public Player(string persistentDataPath = null)
		{
			UnityRuntime.Reset();
			if (persistentDataPath != null)
			{
				UnityRuntime.PersistentDataPath = persistentDataPath;
			}
			UnityRuntime.SceneBuilder = SceneLoader.Load;
			UnityRuntime.ResourcePrefabBuilder = SceneLoader.ResourcePrefab;
			UnityRuntime.LogMessageReceived += (text, stack, type) =>
			{
				if (type == LogType.Exception || type == LogType.Error)
				{
					Errors.Add(text + "\n" + stack);
				}
			};
		}

		/// <summary>Loads the first scene, as Unity does at launch, and returns the screen once it settles.</summary>
		public string Start(string scene)
		{
			UnityRuntime.RunOnMainThread(() => Application.LoadLevel(scene));
			return this.Settle();
		}

		/// <summary>Runs frames until the screen (with the loaded scenes' names: a load is done within its frame) stays
		/// the same for SettleSeconds of game time, at most MaxSeconds; returns it.</summary>
		public string Settle()
		{
			string last = null;
			int every = Math.Max(1, (int)Math.Round(0.5f / Step)), same = 0;
			for (int frame = 1; frame * Step <= MaxSeconds && same * Step < SettleSeconds; frame++)
			{
				UnityRuntime.RunFrame(Step);
				if (frame % every != 0)
				{
					continue;
				}
				string now = ScreenText.Snapshot();
				same = now == last ? same + every : 0;
				last = now;
			}
			return ScreenText.Print();
		}

		public bool QuitRequested
		{
			get
			{
				return UnityRuntime.QuitRequested;
			}
		}

		/// <summary>Runs one typed command and returns the screen after it (or what was wrong with the command).</summary>
		public string Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0] == "screen")
			{
				return ScreenText.Print();
			}
			string error = null;
			try
			{
				UnityRuntime.RunOnMainThread(() => error = this.Do(words));
			}
			catch (Exception e)
			{
				error = e.GetType().Name + ": " + e.Message;
			}
			return error != null ? error + "\n" : this.Settle();
		}

		string Do(string[] w)
		{
			string verb = w[0], rest = w.Length > 1 ? w[1].Trim() : "";
			string[] two = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (Array.IndexOf(new[] { "click", "rightclick", "doubleclick", "call", "drag", "type", "key", "wait", "hold" }, verb) < 0)
			{
				return "commands: click <object>, rightclick <object>, doubleclick <object>, call <object> <method>, drag <object> <target>, type <object> <text or slider value>, key <KeyCode or InputCode>, hold <object> <seconds>, wait <seconds>, screen, quit";
			}
			if (rest.Length == 0 || (two.Length < 2 && (verb == "call" || verb == "drag" || verb == "type" || verb == "hold")))
			{
				return "usage: " + verb + " needs " + (verb.EndsWith("click") ? "an object" : "more");
			}
			if (verb == "wait")
			{
				return Wait(rest);
			}
			if (verb == "hold")
			{
				// Names may hold spaces: the seconds are the last word.
				int last = rest.LastIndexOf(' ');
				GameObject held = ScreenText.Find(rest.Substring(0, last));
				if (held == null)
				{
					return "no object on screen named " + rest.Substring(0, last);
				}
				if (!Clickable(held))
				{
					return held.name + " does not take presses now";
				}
				UICamera.currentTouchID = -1;
				UICamera.currentTouch.current = held;
				UICamera.Notify(held, "OnPress", true);
				Wait(rest.Substring(last + 1));
				UICamera.Notify(held, "OnPress", false);
				return null;
			}
			if (verb == "key")
			{
				if (Enum.TryParse(rest, out KeyCode key))
				{
					UnityRuntime.PressKey(key);
					UICamera.Key(key);
				}
				else
				{
					UnityRuntime.PressButton(rest);
				}
				return null;
			}
			if (verb == "drag")
			{
				// Names may hold spaces ("Hero Panel Bunker/discardPile"): the split is where both sides name objects.
				for (int i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
				{
					GameObject from = ScreenText.Find(rest.Substring(0, i)), to = ScreenText.Find(rest.Substring(i + 1));
					if (from != null && to != null)
					{
						return Drag(from, to);
					}
				}
				return "no objects on screen named so: " + rest;
			}
			GameObject go = ScreenText.Find(verb.EndsWith("click") ? rest : two[0]);
			if (go == null)
			{
				return "no object on screen named " + (verb.EndsWith("click") ? rest : two[0]);
			}
			if (verb == "click" || verb == "rightclick")
			{
				return Click(go, verb == "click" ? -1 : -2);
			}
			if (verb == "doubleclick")
			{
				// NGUI's camera sends OnDoubleClick after the second of two left clicks close together.
				string error = Click(go, -1) ?? Click(go, -1);
				if (error == null)
				{
					UICamera.Notify(go, "OnDoubleClick", null);
				}
				return error;
			}
			if (verb == "call")
			{
				return Call(go, two[1]);
			}
			UIProgressBar slider = go.GetComponent<UIProgressBar>();
			if (slider != null)
			{
				slider.value = float.Parse(two[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			if (slider != null)
			{
				return null;
			}
			UIInput input = go.GetComponent<UIInput>();
			if (input == null)
			{
				return two[0] + " is not an input or a slider";
			}
			UICamera.selectedObject = go;
			input.value = two[1];
			input.Submit();
			return null;
		}

		/// <summary>Lets game time pass, frame by frame.</summary>
		string Wait(string seconds)
		{
			for (float t = 0; t < float.Parse(seconds, System.Globalization.CultureInfo.InvariantCulture); t += Step)
			{
				UnityRuntime.RunFrame(Step);
			}
			return null;
		}

		static bool Clickable(GameObject go)
		{
			Collider col = go.GetComponent<Collider>();
			return go.activeInHierarchy && (col == null || col.enabled);
		}

		/// <summary>What NGUI's camera does for a click of a mouse button (touch id -1 left, -2 right): press, release, click.</summary>
		static string Click(GameObject go, int touchID)
		{
			if (!Clickable(go))
			{
				return go.name + " does not take clicks now";
			}
			UICamera.currentTouchID = touchID;
			UICamera.currentTouch.current = go;
			UICamera.selectedObject = go;
			UICamera.Notify(go, "OnPress", true);
			UICamera.Notify(go, "OnPress", false);
			UICamera.Notify(go, "OnClick", null);
			UnityRuntime.PressKey(KeyCode.Mouse0 - 1 - touchID);
			// Keyboard events read the left button's id, as the player's other commands leave it.
			UICamera.currentTouchID = -1;
			return null;
		}

		/// <summary>A button the editor wired: the public method its EventDelegate names, on a script of that object.</summary>
		static string Call(GameObject go, string method)
		{
			foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
			{
				if (m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public) != null)
				{
					new EventDelegate(m, method).Execute();
					return null;
				}
			}
			return go.name + " has no script with a public method " + method;
		}

		/// <summary>What NGUI's camera does for a drag from one object onto another.</summary>
		static string Drag(GameObject go, GameObject target)
		{
			if (!Clickable(go))
			{
				return go.name + " does not take drags now";
			}
			UICamera.currentTouchID = -1;
			UICamera.currentTouch.current = go;
			Vector3 delta = target.transform.position - go.transform.position;
			UICamera.Notify(go, "OnPress", true);
			UICamera.Notify(go, "OnDragStart", null);
			UICamera.Notify(go, "OnDrag", (object)new Vector2(delta.x, delta.y));
			UICamera.currentTouch.current = target;
			UICamera.Notify(target, "OnDrop", go);
			UICamera.Notify(go, "OnDragEnd", null);
			UICamera.Notify(go, "OnPress", false);
			UICamera.currentTouch.dragged = null;
			return null;
		}
	}
}
