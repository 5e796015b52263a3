// Stand-in for NGUI's UITable: lays out its children in rows and columns sized by their widgets' bounds.
// The client's UISmoothTable and UICardLocationTable override Reposition and Sort.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();
	public enum Direction { Down }

	public int columns;
	public Direction direction = Direction.Down;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	protected UIPanel mPanel;
	protected bool mInitDone;
	protected bool mReposition;

	public bool repositionNow
	{
		set { if (value) { mReposition = true; enabled = true; } }
	}

	/// <summary>Sorted by onCustomSort if set, else by the Sort override (the base keeps the children's order).</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = UIGrid.ChildrenOf(transform, hideInactive);
		if (onCustomSort != null) list.Sort(onCustomSort);
		else Sort(list);
		return list;
	}

	protected virtual void Sort(List<Transform> list) { }

	protected virtual void Init()
	{
		mInitDone = true;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
	}

	protected virtual void Start()
	{
		Init();
		Reposition();
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}

	public virtual void Reposition()
	{
		if (!mInitDone && NGUITools.GetActive(this)) Init();
		mReposition = false;
		List<Transform> children = GetChildList();
		if (children.Count > 0) RepositionVariableSize(children);
		if (onReposition != null) onReposition();
	}

	/// <summary>Each column is as wide as its widest cell and each row as tall as its tallest, plus padding on both sides.</summary>
	protected void RepositionVariableSize(List<Transform> children)
	{
		int cols = columns > 0 ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] widths = new float[cols];
		float[] heights = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i], !hideInactive);
			Vector3 s = children[i].localScale;
			b = new Bounds(Vector3.Scale(b.center, s), Vector3.Scale(b.size, s));
			bounds[i] = b;
			widths[i % cols] = Mathf.Max(widths[i % cols], b.size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], b.size.y);
		}
		float y = 0f;
		for (int r = 0, i = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && i < children.Count; c++, i++)
			{
				Bounds b = bounds[i];
				Vector3 pos = children[i].localPosition;
				pos.x = x + padding.x - b.min.x;
				pos.y = -(y + padding.y) - b.max.y;
				children[i].localPosition = pos;
				x += widths[c] + padding.x * 2f;
			}
			y += heights[r] + padding.y * 2f;
		}
	}
}
