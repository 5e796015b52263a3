/*
 * On click, logs the configured analytics event with PrependSceneName passed along; a null or
 * empty name logs a warning instead.
 */
using System;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class LogAnalyticsEventOnClick : MonoBehaviour
	{
		public string EventName;
		public bool PrependSceneName;

		void OnClick()
		{
			if (!String.IsNullOrEmpty(EventName))
			{
				Analytics.LogEvent(EventName, PrependSceneName);
			}
			else
			{
				Debug.LogWarning("LogAnalyticsEventOnClick missing event name!", this);
			}
		}
	}
}
