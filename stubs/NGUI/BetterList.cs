// Stand-in for NGUI's BetterList<T>: a list with a public 'size', as UIKeyNavigation.list is used.
using System.Collections.Generic;

public class BetterList<T>
{
	readonly List<T> items = new List<T>();

	public int size { get { return items.Count; } }
	public T this[int i] { get { return items[i]; } }

	public void Add(T item) { items.Add(item); }
	public bool Remove(T item) { return items.Remove(item); }
}
