// Stands in for Unity's engine API: audio (AudioSource, AudioListener). Nothing is played.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume = 1f;

		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour
	{
	}
}
