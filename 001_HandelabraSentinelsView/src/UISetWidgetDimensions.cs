/*
 * At start, sets the widget's width to 0 and its height to the UIRoot active height divided by
 * factor, so 1080 with a factor of 4 gives 270.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UISetWidgetDimensions : MonoBehaviour
	{
		public UIWidget widget;
		public int factor;
		
		private void Start ()
		{
			int width = 0;
			int height = UnityEngine.Object.FindObjectOfType<UIRoot>().activeHeight / factor;
			
			widget.SetDimensions(width, height);
		}
	}
}
