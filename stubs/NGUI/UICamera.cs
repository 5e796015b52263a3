// Stand-in for NGUI's UICamera: the static input state the client reads, and Notify, through which
// the player delivers clicks, presses, drags and keys (as NGUI's camera does after a raycast or a key press).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject dragged;
	}

	public static List<UICamera> list = new List<UICamera>();

	/// <summary>Touch id of the event being delivered: -1 left, -2 right, -3 middle mouse button; -100 controller.</summary>
	public static int currentTouchID = -1;
	public static ControlScheme currentScheme = ControlScheme.Mouse;
	public static MouseOrTouch controller = new MouseOrTouch();
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static GameObject selectedObject;

	/// <summary>True while the selected object is a text input.</summary>
	public static bool inputHasFocus
	{
		get
		{
			if (selectedObject == null || !selectedObject.activeInHierarchy) return false;
			UIInput input = selectedObject.GetComponent<UIInput>();
			return input != null && input.enabled;
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	static int notifying;

	/// <summary>Sends an NGUI event (OnClick, OnPress, OnDrag, OnDrop, OnKey...) to every script on an active object.
	/// Events sent from handlers nest at most 10 deep (hover that takes the keyboard focus hovers again).</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy || notifying > 10) return;
		notifying++;
		try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
		finally { notifying--; }
	}

	/// <summary>A key pressed: the arrow keys go to the selected object as OnKey, to move the selection.</summary>
	public static void Key(KeyCode key)
	{
		if (key >= KeyCode.UpArrow && key <= KeyCode.LeftArrow) Notify(selectedObject, "OnKey", key);
	}
}
