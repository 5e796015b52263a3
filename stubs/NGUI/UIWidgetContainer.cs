// Stand-in for NGUI's UIWidgetContainer: common base of buttons, toggles, sliders, grids and tables.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }
