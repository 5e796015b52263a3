// Stand-in for NGUI's UIProgressBar: a 0..1 value that runs onChange when it changes (and once at Start).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (mStarted) EventDelegate.Execute(onChange);
		}
	}

	bool mStarted;

	protected virtual void Start()
	{
		mStarted = true;
		EventDelegate.Execute(onChange);
	}

	/// <summary>NGUI redraws the bar here; nothing is drawn.</summary>
	public void ForceUpdate() { }
}
