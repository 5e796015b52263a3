// Stand-in for NGUI's UIInput: a text field; setting value runs onChange, Submit runs onSubmit.
// The player types by setting value (and submits with Submit or an Enter key event).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	public bool isSelected
	{
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	public void Submit()
	{
		if (NGUITools.GetActive(this)) EventDelegate.Execute(onSubmit);
	}

	void OnKey(KeyCode key)
	{
		if (key == KeyCode.Return || key == KeyCode.KeypadEnter) Submit();
	}
}
