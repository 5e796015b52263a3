// Stands in for Unity's engine API: immediate-mode GUI style (kept as plain settings; nothing is drawn).
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
	}
}
