using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

public static class GenericListExtensions
{
	public static void ForEach<T>(this IEnumerable<T> list, Action<T> doAction)
	{
		foreach (T item in list)
		{
			doAction(item);
		}
	}

	/// <summary>
	/// Eager: doAction runs on every item now, even if the result is never enumerated.
	/// </summary>
	public static IEnumerable<Y> ForEach<T, Y>(this IEnumerable<T> list, Func<T, Y> doAction)
	{
		List<Y> ys = new List<Y>();
		foreach (T item in list)
		{
			ys.Add(doAction(item));
		}
		return ys;
	}

	/// <summary>
	/// format receives each item and its zero-based index. If nothing was appended, ifNone is
	/// returned and ifSome is never prefixed.
	/// </summary>
	public static string PrintElements<T>(this IEnumerable<T> list, Func<T, int, string> format, string ifSome = "", string ifNone = "")
	{
		StringBuilder b = new StringBuilder();
		int i = 0;
		foreach (T item in list)
		{
			b.Append(format(item, i++));
		}
		if (b.ToString() == string.Empty)
		{
			return ifNone;
		}
		return ifSome + b.ToString();
	}

	public static void Shuffle<T>(this IList<T> list, Random rng)
	{
		// Fisher–Yates: j is drawn from 0..i inclusive. Lists of 0 or 1 items are left unchanged.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = rng.Next(i + 1);
			list.Swap(i, j);
		}
	}

	public static void Swap<T>(this IList<T> list, int index1, int index2)
	{
		T temp = list[index1];
		list[index1] = list[index2];
		list[index2] = temp;
	}

	public static string ToRecursiveString<T>(this IEnumerable<T> list, string separator = ", ")
	{
		List<string> stringList = new List<string>();
		foreach (T item in list)
		{
			// A null item throws here.
			stringList.Add(item.ToString());
		}
		return string.Join(separator, stringList.ToArray());
	}

	/// <summary>
	/// Checks whether every element of one sequence is contained in another.
	/// </summary>
	/// <typeparam name="T">The type of object in the collections.</typeparam>
	/// <param name="smaller">The one being checked.</param>
	/// <param name="larger">The full set.</param>
	/// <returns>Is 'smaller' a subset of larger.</returns>
	public static bool IsSubsetOf<T>(this IEnumerable<T> smaller, IEnumerable<T> larger)
	{
		// An empty smaller is always a subset, and duplicates in smaller need only one match in
		// larger.
		return smaller.All((e) => larger.Contains(e));
	}

	/// <summary>
	/// Useful idiom for casting from a list of one type to its supertype.
	/// </summary>
	/// <typeparam name="TO">Supertype of FROM to cast to.</typeparam>
	/// <typeparam name="FROM">Subtype of TO to cast from.</typeparam>
	/// <param name="original">The elements to cast.</param>
	public static IEnumerable<TO> CastEnumerable<FROM, TO>(this IEnumerable<FROM> original) where FROM : TO
	{
		List<TO> tolist = new List<TO>();
		ForEach(original, (from) => tolist.Add((TO)from));
		return tolist;
	}
}
