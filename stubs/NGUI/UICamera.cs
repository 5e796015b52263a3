// Stand-in for NGUI's UICamera: the static input state the client reads, and Notify, through which
// the player delivers clicks, presses, drags and keys (as NGUI's camera does after a raycast).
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

	/// <summary>Sends an NGUI event (OnClick, OnPress, OnDrag, OnDrop, OnKey...) to every script on an active object.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
