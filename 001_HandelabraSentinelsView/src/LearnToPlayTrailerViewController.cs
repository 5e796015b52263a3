/*
 * Plays a trailer movie. On start it fades out the music and points the raw image at the movie
 * texture's first material. One frame later it starts the video and its separate audio source
 * together. StopMovie halts both.
 */
using System.Collections;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class LearnToPlayTrailerViewController : MonoBehaviour
    {
        private const string MovieFileName = "LearnToPlayTrailer.ogv";

        public UnityEngine.UI.RawImage MovieImage;
        public AudioSource MovieAudio;
        public MMT.MobileMovieTexture MobileTexture;


        private void Start()
        {
            MusicHelper.FadeOutMusic();
            MovieImage.material = MobileTexture.MovieMaterial[0];
            StartCoroutine(LoadMobileMovie());
        }

        public void StopMovie()
        {
            MovieAudio.Stop();
            MobileTexture.Stop();
        }


        private IEnumerator LoadMobileMovie()
        {
            yield return null;

            MobileTexture.Play();
            MovieAudio.Play();
        }
    }
}
