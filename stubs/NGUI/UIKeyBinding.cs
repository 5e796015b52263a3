// Stand-in for NGUI's UIKeyBinding: a key that presses and clicks (or selects) its object, as the mouse would.
using UnityEngine;

public class UIKeyBinding : MonoBehaviour
{
	public enum Action { PressAndClick, Select, All }
	public enum Modifier { Any, Shift, Control, Alt, None }

	public KeyCode keyCode = KeyCode.None;
	public Modifier modifier = Modifier.Any;
	public Action action = Action.PressAndClick;

	/// <summary>
	/// Nothing in this stub sets this to true. In NGUI, submitting with this key sets it, so the
	/// key-up that follows does not reselect the input.
	/// </summary>
	protected bool mIgnoreUp;
	protected bool mIsInput;
	protected bool mPress;

	protected virtual void Start()
	{
		mIsInput = GetComponent<UIInput>() != null;
	}

	protected virtual bool IsModifierActive()
	{
		bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		bool alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
		switch (modifier)
		{
			case Modifier.Shift: return shift;
			case Modifier.Control: return ctrl;
			case Modifier.Alt: return alt;
			case Modifier.None: return !shift && !ctrl && !alt;
			default: return true;
		}
	}

	protected virtual void Update()
	{
		if (keyCode == KeyCode.None || !IsModifierActive()) return;
		bool down = Input.GetKeyDown(keyCode), up = Input.GetKeyUp(keyCode);
		if ((action == Action.PressAndClick || action == Action.All) && !UICamera.inputHasFocus)
		{
			if (down) { mPress = true; OnBindingPress(true); }
			if (up)
			{
				OnBindingPress(false);
				if (mPress) { OnBindingClick(); mPress = false; }
			}
		}
		if ((action == Action.Select || action == Action.All) && up)
		{
			if (!mIsInput) UICamera.selectedObject = gameObject;
			else
			{
				if (!mIgnoreUp && !UICamera.inputHasFocus) UICamera.selectedObject = gameObject;
				mIgnoreUp = false;
			}
		}
	}

	protected virtual void OnBindingPress(bool pressed) { UICamera.Notify(gameObject, "OnPress", pressed); }
	protected virtual void OnBindingClick() { UICamera.Notify(gameObject, "OnClick", null); }
}
