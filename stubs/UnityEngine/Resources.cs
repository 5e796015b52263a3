// Stands in for Unity's engine API: Resources. Text assets are read from UnityRuntime.ResourcesRoot, prefabs come
// from what the host registered (UnityRuntime.RegisterResourcePrefab), art is a blank placeholder named after the path.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(Object))
			{
				GameObject prefab = UnityRuntime.ResourcePrefab(path);
				if (prefab != null) return systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object) ? (Object)prefab : prefab.GetComponent(systemTypeInstance);
				if (systemTypeInstance != typeof(Object)) return null;
			}
			if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
			{
				foreach (string ext in textExtensions)
				{
					string file = Path.Combine(UnityRuntime.ResourcesRoot, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
				return null;
			}
			if (systemTypeInstance.IsAbstract) return null;
			Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
			placeholder.name = Path.GetFileName(path);
			return placeholder;
		}

		/// <summary>
		/// Does nothing here; Unity frees the asset's loaded data, which is read from disk again on
		/// next use.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}
}
