// Stand-in for Unity's player: the scene loader. Unity reads a scene or prefab the editor saved; here one generic
// loader builds it from its lines in the client's Scenes/SceneTable.txt and then fills the public fields as the editor
// would have wired them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace UnityPlayer
{
	public static class SceneLoader
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>Objects a table line names, per root (scene or prefab): the first choice when a field is filled.</summary>
		static readonly Dictionary<GameObject, List<GameObject>> declared = new Dictionary<GameObject, List<GameObject>>();
		static readonly HashSet<(Component, string)> leftNull = new HashSet<(Component, string)>();
		static readonly HashSet<GameObject> filled = new HashSet<GameObject>();
		static string edition;

		/// <summary>The client's table, by kind ("scene", "prefab", "edition") and name: each entry's lines.</summary>
		static readonly Dictionary<string, Dictionary<string, string>> table = ReadTable();

		/// <summary>Reads Scenes/SceneTable.txt, which the client's build copies beside it: a header "[kind name]" starts
		/// an entry, headers one after another share the lines that follow them, "//" lines are comments.</summary>
		static Dictionary<string, Dictionary<string, string>> ReadTable()
		{
			Dictionary<string, Dictionary<string, string>> kinds = new Dictionary<string, Dictionary<string, string>>();
			foreach (string kind in new[] { "scene", "prefab", "edition" })
			{
				kinds[kind] = new Dictionary<string, string>();
			}
			List<string[]> heads = new List<string[]>();
			bool body = false;
			foreach (string raw in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Scenes", "SceneTable.txt")))
			{
				string line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					if (body)
					{
						heads.Clear();
						body = false;
					}
					string[] head = line.Trim('[', ']').Split(new[] { ' ' }, 2);
					heads.Add(head);
					kinds[head[0]][head[1]] = "";
				}
				else if (line.Length > 0 && !line.StartsWith("//"))
				{
					body = true;
					foreach (string[] head in heads)
					{
						kinds[head[0]][head[1]] += line + "\n";
					}
				}
			}
			return kinds;
		}

		/// <summary>UnityRuntime.SceneBuilder: builds the named scene; false when the table has no such scene.</summary>
		public static bool Load(string scene)
		{
			string lines;
			if (!table["scene"].TryGetValue(scene, out lines))
			{
				return false;
			}
			// The scene loaded in the player's first frame is the build's first scene: it names the edition.
			if (Time.frameCount <= 1)
			{
				edition = scene;
			}
			string extra;
			if (table["edition"].TryGetValue(edition + "/" + scene, out extra))
			{
				lines += "\n" + extra;
			}
			declared.Clear();
			leftNull.Clear();
			filled.Clear();
			List<GameObject> roots = new List<GameObject>();
			Build(lines, roots, null);
			foreach (GameObject root in roots)
			{
				Fill(root, roots);
			}
			return true;
		}

		/// <summary>Runs the lines: object lines first (adding new roots to roots), then wiring lines.</summary>
		static void Build(string text, List<GameObject> roots, GameObject prefab)
		{
			List<string[]> wiring = new List<string[]>();
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("//"))
				{
					continue;
				}
				int colon = line.IndexOf(':');
				int eq = line.IndexOf('='), arrow = line.IndexOf("->", StringComparison.Ordinal);
				int op = eq < 0 ? arrow : arrow < 0 ? eq : Math.Min(eq, arrow);   // names may hold '-' ("help_gameplay_target-selection")
				if (colon > 0 && (op < 0 || colon < op))
				{
					MakeObject(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim(), roots, prefab);
				}
				else
				{
					wiring.Add(SplitWiring(line));
				}
			}
			foreach (string[] w in wiring)
			{
				Wire(w[0], w[1], w[2], roots);
			}
		}

		static string[] SplitWiring(string line)
		{
			foreach (string op in new[] { "->", "+=", "=" })
			{
				int i = line.IndexOf(op, StringComparison.Ordinal);
				if (i > 0)
				{
					return new[] { line.Substring(0, i).Trim(), op, line.Substring(i + op.Length).Trim() };
				}
			}
			throw new FormatException("scene table: cannot read '" + line + "'");
		}

		/// <summary>"Path: Type Type \"label text\"": an object (made if missing) carrying the components.</summary>
		static void MakeObject(string path, string rest, List<GameObject> roots, GameObject prefab)
		{
			string[] parts = path.Split('/');
			GameObject go = null;
			for (int i = 0; i < parts.Length; i++)
			{
				Transform t = i == 0 ? FindRoot(parts[0], roots) : go.transform.Find(parts[i]);
				if (t == null)
				{
					GameObject made = new GameObject(parts[i]);
					if (i == 0 && prefab == null)
					{
						roots.Add(made);
					}
					if (i > 0)
					{
						made.transform.SetParent(go.transform, false);
					}
					t = made.transform;
				}
				go = t.gameObject;
			}
			GameObject root = go.transform.root.gameObject;
			if (!declared.ContainsKey(root))
			{
				declared[root] = new List<GameObject>();
			}
			declared[root].Add(go);
			string text = null;
			int quote = rest.IndexOf('"');
			if (quote >= 0)
			{
				text = rest.Substring(quote + 1).TrimEnd('"');
				rest = rest.Substring(0, quote);
			}
			foreach (string name in rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (name == "inactive" || name == "active")
				{
					go.SetActive(name == "active");
					continue;
				}
				Type type = TypeNamed(name);
				if (go.GetComponent(type) == null)
				{
					go.AddComponent(type);
				}
			}
			if (text != null)
			{
				go.GetComponent<UILabel>().text = text;
			}
		}

		static Transform FindRoot(string name, List<GameObject> roots)
		{
			GameObject r = roots.Find(x => x.name == name);
			return r != null ? r.transform : null;
		}

		static GameObject FindPath(string path, List<GameObject> roots)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			Transform t = FindRoot(parts[0], roots);
			if (t != null && parts.Length > 1)
			{
				t = t.Find(parts[1]);
			}
			if (t == null)
			{
				throw new ArgumentException("scene table: no object " + path);
			}
			return t.gameObject;
		}

		/// <summary>"Path.field = value|Path|null", "Path.list += Path", "Path.onClick -> Path.Method".</summary>
		static void Wire(string left, string op, string right, List<GameObject> roots)
		{
			int dot = left.LastIndexOf('.');
			GameObject go = FindPath(left.Substring(0, dot), roots);
			string fieldName = left.Substring(dot + 1);
			Component owner = null;
			FieldInfo field = null;
			foreach (Component c in go.GetComponents<Component>())
				if ((field = c.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) != null)
				{
					owner = c;
					break;
				}
			if (field == null)
			{
				throw new ArgumentException("scene table: no field " + left);
			}
			if (op == "->")
			{
				int paren = right.IndexOf('(');
				string argument = paren > 0 ? right.Substring(paren + 1).TrimEnd(')') : null;
				if (paren > 0)
				{
					right = right.Substring(0, paren);
				}
				int d = right.LastIndexOf('.');
				GameObject target = FindPath(right.Substring(0, d), roots);
				string method = right.Substring(d + 1);
				MonoBehaviour handler = null;
				foreach (MonoBehaviour m in target.GetComponents<MonoBehaviour>())
					if (m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public) != null)
					{
						handler = m;
						break;
					}
				if (handler == null)
				{
					throw new ArgumentException("scene table: no public " + right);
				}
				EventDelegate del = new EventDelegate(handler, method);
				if (argument != null)
				{
					// The editor sets an object argument by picking the object: here, by its path.
					Type parameter = handler.GetType().GetMethod(method).GetParameters()[0].ParameterType;
					del.parameters = new object[] { typeof(UnityEngine.Object).IsAssignableFrom(parameter) ? Reference(FindPath(argument, roots), parameter) : argument };
				}
				((List<EventDelegate>)field.GetValue(owner)).Add(del);
				return;
			}
			if (right == "null")
			{
				leftNull.Add((owner, field.Name));
				return;
			}
			Type ft = field.FieldType;
			if (op == "+=")
			{
				Type element = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
				if (field.GetValue(owner) == null)
				{
					field.SetValue(owner, ft.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(ft));
				}
				int count;
				bool made = int.TryParse(right, out count);
				for (int i = 1; i <= (made ? count : 1); i++)
				{
					GameObject target = made ? new GameObject(fieldName + i) : FindPath(right, roots);
					if (made)
					{
						target.transform.SetParent(go.transform, false);
						if (element != typeof(GameObject) && element != typeof(Transform))
						{
							target.AddComponent(element);
						}
					}
					if (!ft.IsArray)
					{
						((IList)field.GetValue(owner)).Add(Reference(target, element));
					}
					else
					{
						// An array grows by one: the entries so far, then this one.
						Array old = (Array)field.GetValue(owner), grown = Array.CreateInstance(element, old.Length + 1);
						old.CopyTo(grown, 0);
						grown.SetValue(Reference(target, element), old.Length);
						field.SetValue(owner, grown);
					}
				}
				return;
			}
			object value;
			if (ft == typeof(TextAsset))
			{
				value = Resources.Load<TextAsset>(right.Trim('"'));
			}
			else if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
			{
				value = Reference(FindPath(right, roots), ft);
			}
			else if (ft == typeof(string))
			{
				value = right.Trim('"');
			}
			else if (ft.IsEnum)
			{
				value = Enum.Parse(ft, right);
			}
			else if (ft == typeof(Vector3))
			{
				float[] v = Array.ConvertAll(right.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
				value = new Vector3(v[0], v[1], v[2]);
			}
			else
			{
				value = Convert.ChangeType(right, Nullable.GetUnderlyingType(ft) ?? ft, CultureInfo.InvariantCulture);
			}
			field.SetValue(owner, value);
		}

		static object Reference(GameObject go, Type type)
		{
			if (type == typeof(GameObject))
			{
				return go;
			}
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			Component c = go.GetComponent(type);
			if (c == null)
			{
				throw new ArgumentException("scene table: " + go.name + " has no " + type.Name);
			}
			return c;
		}

		static Type TypeNamed(string name)
		{
			if (types.Count == 0)
				foreach (Type t in typeof(UIRoot).Assembly.GetTypes())
					if (!t.IsNested && typeof(Component).IsAssignableFrom(t))
					{
						types[t.Name] = t;
					}
			Type found;
			if (!types.TryGetValue(name, out found))
			{
				throw new ArgumentException("scene table: no component type " + name);
			}
			return found;
		}

		// ---- filling fields as the editor would

		/// <summary>Fills the objects under the root breadth first, so the fields nearest the root make the objects
		/// that deeper fields then find.</summary>
		static void Fill(GameObject root, List<GameObject> scope)
		{
			Queue<GameObject> queue = new Queue<GameObject>();
			queue.Enqueue(root);
			while (queue.Count > 0)
			{
				GameObject go = queue.Dequeue();
				if (!filled.Add(go))
				{
					continue;
				}
				foreach (Component c in go.GetComponents<Component>())
					if (!(c is Transform))
					{
						FillFields(c, scope);
					}
				foreach (Transform child in go.transform)
				{
					queue.Enqueue(child.gameObject);
				}
			}
		}

		static void FillFields(Component c, List<GameObject> scope)
		{
			FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
			foreach (FieldInfo f in fields)
			{
				Type t = f.FieldType;
				if (f.IsInitOnly || f.IsNotSerialized)
				{
					continue;
				}
				if (!typeof(UnityEngine.Object).IsAssignableFrom(t))
				{
					// What the editor saves is never null: lists and arrays are empty, serializable classes made.
					bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
					bool made = t.IsClass && !t.IsAbstract && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t);
					if (f.GetValue(c) == null && (t.IsArray || list || made))
					{
						f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
					}
					continue;
				}
				if ((UnityEngine.Object)f.GetValue(c) != null || leftNull.Contains((c, f.Name)))
				{
					continue;
				}
				object value = null;
				string qualified = c.GetType().Name + "." + f.Name;
				if (t == typeof(TextAsset))
				{
					value = Resources.Load<TextAsset>(f.Name);
				}
				else if (!IsPart(t))
				{
					continue;
				}
				else if (f.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
				{
					value = Reference(Prefab(table["prefab"].ContainsKey(qualified) ? qualified : f.Name, t), t);
				}
				else
				{
					value = Part(c, f, fields, scope);
				}
				if (value != null)
				{
					f.SetValue(c, value);
				}
			}
		}

		static bool IsPart(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		/// <summary>The object a field names: a child named after the field; a project script on this object or
		/// above it, or on a root the table names or an object it names as the field is named (one no other field of
		/// this script holds); else a new child named after the field carrying the field's type.</summary>
		static object Part(Component c, FieldInfo f, FieldInfo[] siblings, List<GameObject> scope)
		{
			Type t = f.FieldType;
			Transform named = c.transform.Find(f.Name);
			if (named != null && (t == typeof(GameObject) || t == typeof(Transform) || named.GetComponent(t) != null))
			{
				return Reference(named.gameObject, t);
			}
			if (Shared(t))
			{
				for (Transform a = c.transform; a != null; a = a.parent)
				{
					if (a.GetComponent(t) != null)
					{
						return a.GetComponent(t);
					}
				}
				Component found = SceneComponent(c, f, siblings, scope);
				if (found != null)
				{
					return found;
				}
			}
			if (t.IsAbstract)
			{
				return null;
			}
			GameObject child = new GameObject(f.Name);
			child.transform.SetParent(c.transform, false);
			if (t == typeof(GameObject) || t == typeof(Transform))
			{
				return Reference(child, t);
			}
			return child.AddComponent(t);
		}

		/// <summary>Scripts of the project (and NGUI's root) are what a field points at across the scene;
		/// NGUI's widgets and Unity's parts are each the field's own.</summary>
		static bool Shared(Type t)
		{
			return (t.Namespace != null && t.Namespace.StartsWith("Handelabra")) || t == typeof(UIRoot);
		}

		static Component SceneComponent(Component c, FieldInfo f, FieldInfo[] siblings, List<GameObject> scope)
		{
			GameObject root = c.transform.root.gameObject;
			List<GameObject> candidates = new List<GameObject>();
			List<GameObject> mine;
			foreach (GameObject r in scope ?? new List<GameObject> { root })
			{
				// An object named as the field under another script of this kind is that script's own part.
				if (declared.TryGetValue(r, out mine))
				{
					candidates.AddRange(mine.FindAll(go => go.transform.parent == null || (go.name == f.Name && go.transform.parent.GetComponent(c.GetType()) == null)));
				}
			}
			candidates.Sort((a, b) => (b.name == f.Name).CompareTo(a.name == f.Name));
			foreach (GameObject go in candidates)
			{
				Component x = go.GetComponent(f.FieldType);
				if (x == null)
				{
					continue;
				}
				bool held = false;
				foreach (FieldInfo s in siblings)
					if (s != f && ReferenceEquals(s.GetValue(c), x))
					{
						held = true;
					}
				if (!held)
				{
					return x;
				}
			}
			return null;
		}

		// ---- prefabs

		/// <summary>UnityRuntime.ResourcePrefabBuilder: the prefab Resources.Load finds under a path ("Help/help_rules_intro"),
		/// from the table's prefab entry of that name; null when there is none.</summary>
		public static GameObject ResourcePrefab(string path)
		{
			return table["prefab"].ContainsKey(path) ? Prefab(path, typeof(GameObject)) : null;
		}

		/// <summary>The prefab a "...Prefab" field names ("Type.field" in the table where a name means more than one),
		/// built once from the table's entry (a bare object carrying the field's type when the table has none) and
		/// kept dormant with UnityRuntime.MarkAsPrefab.</summary>
		static GameObject Prefab(string name, Type fieldType)
		{
			GameObject p;
			if (prefabs.TryGetValue(name, out p) && p != null)
			{
				return p;
			}
			p = new GameObject(name.Substring(Math.Max(name.IndexOf('.'), name.LastIndexOf('/')) + 1));
			UnityRuntime.MarkAsPrefab(p);
			prefabs[name] = p;
			declared.Remove(p);
			string lines;
			if (table["prefab"].TryGetValue(name, out lines))
			{
				Build(lines.Replace("@", p.name), new List<GameObject> { p }, p);
			}
			else if (fieldType != typeof(GameObject) && fieldType != typeof(Transform))
			{
				p.AddComponent(fieldType);
			}
			Fill(p, null);
			return p;
		}
	}
}
