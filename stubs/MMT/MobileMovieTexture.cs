// Stand-in for MMT.MobileMovieTexture (Mobile Movie Texture): a movie of no length. Play finishes at once;
// nothing is decoded or drawn.
using System;

namespace MMT
{
	public class MobileMovieTexture : UnityEngine.MonoBehaviour
	{
		public UnityEngine.Material[] MovieMaterial = new UnityEngine.Material[1];

		public event Action<MobileMovieTexture> onFinished;

		public void Play()
		{
			if (onFinished != null)
			{
				onFinished(this);
			}
		}

		public void Stop()
		{
		}
	}
}
