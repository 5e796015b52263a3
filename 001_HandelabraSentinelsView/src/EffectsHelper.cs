using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class EffectsHelper
	{
		/// <summary>
		/// Plays nothing; kept so callers can request a select sound.
		/// </summary>
		public static void PlaySelectEffect()
		{
		}

		public static void PlayErrorEffect()
		{
			PlayEffect(GameConstants.ErrorSoundID);
		}

		// deckIdentifier is only necessary if you're playing a DLC effect
		public static AudioObject PlayEffect(string effectID, string deckIdentifier = null, bool allowConcurrent = true)
		{
			AudioObject result = null;

			// check if effect is already playing
			if (AudioController.DoesInstanceExist())
			{
				// only play the effect if concurrency is permitted
				bool okay = allowConcurrent || !AudioController.IsPlaying(effectID);
				if (okay)
				{
					result = AudioController.Play(effectID);

					// It's possible the effect is in a DLC we don't have loaded
					// attempt to load it and play it
					if (result == null)
					{
						if (deckIdentifier != null)
						{
							bool loaded = ResourceHelper.LoadEffect(effectID, deckIdentifier);
							// After a successful load the play is tried once more; a second null
							// is only logged.
							if (loaded)
							{
								// now try playing again
								result = AudioController.Play(effectID);
								if (result == null)
									Debug.LogWarning("Couldn't play effect from DLC: " + effectID);
							}
							else
							{
								Debug.LogWarning("Could not load effect from DLC: " + effectID + ", deck = " + deckIdentifier);
							}
						}
						else
						{
							Debug.LogWarning("Couldn't play effect: " + effectID);
						}
					}
				}
			}
			else
			{
				Debug.Log("Imagine hearing sound effect: " + effectID);
			}

			return result;
		}

		/// <summary>
		/// Coroutine that halves the music category volume while the effect plays, e.g. 0.8 becomes
		/// 0.4, and then sets it back to the stored value.
		/// </summary>
		public static IEnumerator PlayEffectDuckingMusic(string effectID, string deckIdentifier = null)
		{
			if (AudioController.DoesInstanceExist())
			{
				// anything to duck?
				float originalVolume = PlayerPrefsX.GetFloat(GameConstants.MusicVolumeKey, GameConstants.MusicVolumeDefaultValue);
				// A stored volume of 0 is never changed, so there is nothing to restore
				// afterwards.
				if (originalVolume > 0f)
				{
					// duck
					float duckedVolume = originalVolume * 0.5f;
					Debug.Log("Ducking music volume to " + duckedVolume);
					AudioController.SetCategoryVolume(GameConstants.MusicCategory, duckedVolume);
				}

				// play sound
				AudioObject obj = PlayEffect(effectID, deckIdentifier, true);

				// wait for it to end
				if (obj != null)
				{
					yield return new WaitForSeconds(obj.clipLength);
				}

				// restore music
				if (originalVolume > 0f)
				{
					AudioController.SetCategoryVolume(GameConstants.MusicCategory, originalVolume);
				}
			}
		}
	}
}
