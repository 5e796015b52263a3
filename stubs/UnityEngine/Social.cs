// Stands in for Unity's engine API: Social (UnityEngine.SocialPlatforms): there is no platform to sign in to,
// so the local user stays signed out and Authenticate answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	internal sealed class LocalUser : ILocalUser
	{
		public string id { get { return "0"; } }
		public string userName { get { return "Player"; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
	}

	internal sealed class LocalPlatform : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		public ILocalUser localUser { get { return this.user; } }
		public override string ToString() { return "Local"; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform active = new LocalPlatform();
		public static ISocialPlatform Active { get { return active; } set { active = value; } }
		public static ILocalUser localUser { get { return active.localUser; } }
	}
}
