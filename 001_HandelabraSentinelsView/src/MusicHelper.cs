using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Background music through the audio toolkit's AudioController. With no AudioController in
    /// the scene nothing plays.
    /// </summary>
    public static class MusicHelper
    {
        /// <summary>
        /// Starts the track unless it is already the current music. A track from a deck
        /// (environmentSpecificSoundtrack names the deck) is loaded first if it is not known yet.
        /// Returns whether the track is playing.
        /// </summary>
        public static bool EnsureMusicIsPlaying(string musicID, string environmentSpecificSoundtrack = null)
        {
            if (!AudioController.DoesInstanceExist())
            {
                return false;
            }

            AudioObject current = AudioController.GetCurrentMusic();
            if (current != null && current.audioID == musicID)
            {
                return true;
            }

            AudioObject music = AudioController.PlayMusic(musicID);
            if (music == null && environmentSpecificSoundtrack != null && ResourceHelper.LoadMusic(musicID, environmentSpecificSoundtrack))
            {
                music = AudioController.PlayMusic(musicID);
            }

            if (music == null)
            {
                Debug.LogWarning("Couldn't play music: " + musicID);
            }
            return music != null;
        }

        public static bool IsMusicPlaying()
        {
            return AudioController.DoesInstanceExist() && AudioController.GetCurrentMusic() != null;
        }

        public static void StopMusic()
        {
            if (AudioController.DoesInstanceExist())
            {
                AudioController.StopMusic();
            }
        }

        public static void FadeOutMusic()
        {
            if (AudioController.DoesInstanceExist())
            {
                AudioController.StopMusic(GameConstants.MusicFadeOutTime);
            }
        }
    }
}
