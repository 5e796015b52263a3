// Stand-in for NGUI's UIGrid: lays out its children in fixed-size cells, in rows of maxPerLine.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition;

	public bool repositionNow
	{
		set { if (value) { mReposition = true; enabled = true; } }
	}

	internal static List<Transform> ChildrenOf(Transform parent, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	/// <summary>Sorted by onCustomSort if set, else by the Sort override (the base keeps the children's order).</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = ChildrenOf(transform, hideInactive);
		if (onCustomSort != null) list.Sort(onCustomSort);
		else Sort(list);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	public void AddChild(Transform t)
	{
		if (t == null) return;
		if (t.parent != transform) t.SetParent(transform, false);
		repositionNow = true;
	}

	/// <summary>Takes the child out of the layout; the caller destroys or detaches it.</summary>
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		repositionNow = true;
		return true;
	}

	protected virtual void Sort(List<Transform> list) { }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}

	public virtual void Reposition()
	{
		mReposition = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			Vector3 pos = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (animateSmoothly) SpringPosition.Begin(t.gameObject, pos, 15f).updateScrollView = true;
			else t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}
