// Stand-in for Unity's player: the screen. Unity draws the loaded scenes; here the screen is their text: the scene
// names, then the active labels, buttons and inputs in hierarchy order, each with the name a command can give back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace UnityPlayer
{
	public static class ScreenText
	{
		/// <summary>The active objects of the loaded scenes, in hierarchy order.</summary>
		public static List<GameObject> Objects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in UnityRuntime.RootObjects)
			{
				Walk(root.transform, list);
			}
			return list;
		}

		static void Walk(Transform t, List<GameObject> list)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			list.Add(t.gameObject);
			foreach (Transform c in t)
			{
				Walk(c, list);
			}
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static bool EndsWith(string path, string suffix)
		{
			return path == suffix || path.EndsWith("/" + suffix, StringComparison.Ordinal);
		}

		/// <summary>The object a command names: "Name", "Parent/Name" or either with "#n" for the n-th of the same name.</summary>
		public static GameObject Find(string spec)
		{
			// A name that holds "#n" itself (a room named "Bob's Room #7") is that object.
			GameObject named = Objects().FirstOrDefault(go => EndsWith(PathOf(go.transform), spec));
			if (named != null)
			{
				return named;
			}
			int n = 1, hash = spec.LastIndexOf('#');
			if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out n))
			{
				spec = spec.Substring(0, hash);
			}
			else
			{
				n = 1;
			}
			List<GameObject> found = Objects().Where(go => EndsWith(PathOf(go.transform), spec)).ToList();
			return n >= 1 && n <= found.Count ? found[n - 1] : null;
		}

		/// <summary>The shortest name that Find takes back to this object.</summary>
		static string NameOf(GameObject go, List<GameObject> objects, Dictionary<string, int> suffixCount)
		{
			string suffix = go.name;
			if (suffixCount[suffix] == 1)
			{
				return suffix;
			}
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				suffix = t.name + "/" + suffix;
				if (suffixCount[suffix] == 1)
				{
					return suffix;
				}
			}
			int index = 0;
			for (int i = 0; i < objects.Count && objects[i] != go; i++)
			{
				if (objects[i].name == go.name)
				{
					index++;
				}
			}
			return go.name + "#" + (index + 1);
		}

		public static string Print()
		{
			List<GameObject> objects = Objects();
			Dictionary<string, int> suffixCount = new Dictionary<string, int>();
			foreach (GameObject go in objects)
			{
				string suffix = null;
				for (Transform t = go.transform; t != null; t = t.parent)
				{
					suffix = suffix == null ? t.name : t.name + "/" + suffix;
					suffixCount[suffix] = suffixCount.TryGetValue(suffix, out int k) ? k + 1 : 1;
				}
			}
			StringBuilder b = new StringBuilder();
			b.Append("== ").Append(string.Join(" + ", UnityRuntime.LoadedScenes)).Append(" ==\n");
			HashSet<GameObject> shown = new HashSet<GameObject>();
			foreach (GameObject go in objects)
			{
				string line = Item(go);
				if (line == null)
				{
					continue;
				}
				int depth = 0;
				for (Transform t = go.transform.parent; t != null; t = t.parent)
				{
					if (shown.Contains(t.gameObject))
					{
						depth++;
					}
				}
				shown.Add(go);
				b.Append(' ', 2 * depth).Append(new Regex("@").Replace(line, m => NameOf(go, objects, suffixCount), 1)).Append('\n');
			}
			return b.ToString();
		}

		/// <summary>What the screen shows, without the names: cheap enough to compare every few frames.</summary>
		public static string Snapshot()
		{
			StringBuilder b = new StringBuilder(string.Join("+", UnityRuntime.LoadedScenes));
			foreach (GameObject go in Objects())
			{
				string line = Item(go);
				if (line != null)
				{
					b.Append('\n').Append(go.GetHashCode()).Append(line);
				}
			}
			return b.ToString();
		}

		/// <summary>A button with its label (a checkbox with on or off), an input or a slider (that takes drags) with its value, a label with its text; null for anything else.</summary>
		static string Item(GameObject go)
		{
			UIButton button = go.GetComponent<UIButton>();
			if (button != null)
			{
				List<string> texts = new List<string>();
				LabelsOf(go.transform, texts);
				string text = string.Join(" / ", texts);
				UIToggle toggle = go.GetComponent<UIToggle>();
				return "[@]" + (text.Length > 0 ? " \"" + text + "\"" : "") + (button.isEnabled ? "" : " (disabled)") + (toggle == null ? "" : toggle.value ? " (on)" : " (off)");
			}
			UISlider bar = go.GetComponent<UISlider>();
			if (bar != null && go.GetComponent<Collider>() != null)
			{
				return "@ = " + bar.value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			UIInput input = go.GetComponent<UIInput>();
			if (input != null)
			{
				return "@ = \"" + Flat(input.value) + "\"";
			}
			UILabel label = go.GetComponent<UILabel>();
			if (label == null || label.text.Length == 0)
			{
				return null;
			}
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (t.GetComponent<UIButton>() != null)
				{
					return null;
				}
				if (t.GetComponent<Collider>() != null)
				{
					break;
				}
			}
			return "@: " + Flat(label.text);
		}

		/// <summary>A button's label: the texts under it, down to the next thing that takes clicks of its own.</summary>
		static void LabelsOf(Transform t, List<string> texts)
		{
			UILabel label = t.GetComponent<UILabel>();
			if (label != null && label.text.Length > 0)
			{
				texts.Add(Flat(label.text));
			}
			foreach (Transform c in t)
			{
				if (c.gameObject.activeInHierarchy && c.GetComponent<Collider>() == null && c.GetComponent<UIButton>() == null)
				{
					LabelsOf(c, texts);
				}
			}
		}

		/// <summary>The text as drawn: on one line, without NGUI's colour and style markup.</summary>
		static string Flat(string s)
		{
			s = Regex.Replace(s, @"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[bisu]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]", "");
			return s.Replace("\r", "").Replace("\n", " | ");
		}
	}
}
