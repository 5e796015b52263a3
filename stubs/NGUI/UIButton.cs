// Stand-in for NGUI's UIButton: runs its onClick delegates when clicked, unless it is disabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;

	string mNormalSprite;

	/// <summary>The sprite name the button's sprite had when the button was first asked for it, as NGUI records it.</summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sprite = GetComponent<UISprite>();
				mNormalSprite = sprite != null ? sprite.spriteName : "";
			}
			return mNormalSprite;
		}
	}

	/// <summary>A disabled button shows the disabled state and ignores clicks; like NGUI it also switches its collider.</summary>
	public override bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
