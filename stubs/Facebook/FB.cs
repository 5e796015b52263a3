// Stand-in for the Facebook SDK's Facebook.Unity.FB. Nothing initializes it and nothing is sent.
using System;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; }

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, Action<object> callback)
			{
			}
		}
	}
}
