/*
 * Resets the player's saved state to a fixed baseline each time the demo menu starts. Start leaves
 * any multiplayer room and records this scene as the menu root if none is set. It then wipes
 * PlayerPrefs but carries over the demo duration and the multiplayer profile keys, marks every
 * promo card unlocked, restores default audio volumes and turns on open hands. The buttons either
 * configure a NewGameDataContainer for the tutorial or the fixed demo and push the matching scene,
 * or step the stored demo duration by one minute.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class DemoMenuViewController : MonoBehaviour
	{
		public UILabel DemoDurationLabel;

		void Start()
		{
			MultiplayerManager.DisconnectAndDestroy();
			if (MenuController.Instance.RootViewControllerName == null)
			{
				MenuController.SetRootViewController(Application.loadedLevelName);
			}

			MemoryHelper.DebugPrintReport();
			MusicHelper.EnsureMusicIsPlaying(GameConstants.MainMenuMusicID);

			// This is read before DeleteAll so the chosen duration survives the wipe and is
			// written back below.
			float duration = PlayerPrefsX.GetFloat(GameConstants.DemoDurationKey, GameConstants.DemoDurationDefaultValue);

			string[] keysToKeep = new string[]
			{
				GameConstants.MultiplayerOverrideServerAddressKey,
				GameConstants.MultiplayerOverridePlayerNameKey,
				GameConstants.MultiplayerProfileColorKey,
				GameConstants.MultiplayerProfileImageKey,
				GameConstants.MultiplayerLastRoomNameKey,
				GameConstants.MultiplayerLastRoomHeroIdentifiersKey
			};

			// Only keys that exist are copied, so missing keys stay absent after the reset instead
			// of coming back as empty strings.
			Dictionary<string, string> valuesToKeep = new Dictionary<string, string>();
			foreach (string key in keysToKeep)
			{
				if (PlayerPrefsX.HasKey(key))
				{
					valuesToKeep[key] = PlayerPrefsX.GetString(key);
				}
			}

			PlayerPrefsX.DeleteAll();

			// The label shows whole minutes, because the cast to int comes before the division:
			// 150 seconds displays as 2.
			DemoDurationLabel.text = ((int)duration / 60).ToString();
			PlayerPrefsX.SetFloat(GameConstants.DemoDurationKey, duration);

			foreach (KeyValuePair<string, string> kvp in valuesToKeep)
			{
				PlayerPrefsX.SetString(kvp.Key, kvp.Value);
			}


			// This runs after DeleteAll, so these flags are the only promo state left. Each key is
			// the card's PromoIdentifier plus the engine's unlocked suffix.
			foreach (string deckIdentifier in DLCHelper.AllDeckIdentifiers)
			{
				DeckDefinition deckDefinition = DeckDefinitionCache.GetDeckDefinition(deckIdentifier);
				foreach (CardDefinition card in deckDefinition.PromoCardDefinitions)
				{
					PlayerPrefsX.SetBool(card.PromoIdentifier + GameController.HasPromoCardBeenUnlockedString, true);
				}
			}

			// Volumes are reset only when an AudioController already exists. The NGUI sound volume
			// is set to the same effects default.
			if (AudioController.DoesInstanceExist())
			{
				AudioController.SetCategoryVolume(GameConstants.MusicCategory, GameConstants.MusicVolumeDefaultValue);
				AudioController.SetCategoryVolume(GameConstants.EffectsCategory, GameConstants.EffectsVolumeDefaultValue);

				NGUITools.soundVolume = GameConstants.EffectsVolumeDefaultValue;
			}

			PlayerPrefsX.SetBool(GameConstants.OpenHandsKey, true);
		}

		private IEnumerator StressTest()
		{
			yield return new WaitForSeconds(1f);

			PlayerPrefsX.SetFloat(GameConstants.AnimationSpeedKey, 0f);
			PlayerPrefsX.SetFloat(GameConstants.FullCardDurationKey, 0f);
			PlayerPrefsX.SetFloat(GameConstants.TextDurationKey, 0f);


			MenuController.PushViewController("SetupGame");
		}

		public void PlayTutorialPressed()
		{
			NewGameDataContainer container = NewGameDataContainer.CreateInstance(true);
			container.ConfigureForTutorial();
			MenuController.PushViewController("DemoLoading");
		}

		public void PlayFixedDemoPressed()
		{
			NewGameDataContainer container = NewGameDataContainer.CreateInstance(true);
			container.ConfigureForFixedDemo();
			MenuController.PushViewController("GameIntro");
		}

		/// <summary>
		/// Adds delta to the stored duration (or to the default) and saves and relabels only when
		/// the result is above one second. For example, 120 minus 60 gives 60, which is saved and
		/// shown as 1. But 60 minus 60 gives 0, so nothing changes and the label keeps its old
		/// text.
		/// </summary>
		private void AdjustDuration(float delta)
		{
			DemoDurationLabel.gameObject.SetActive(true);
			float duration = PlayerPrefsX.GetFloat(GameConstants.DemoDurationKey, GameConstants.DemoDurationDefaultValue);
			duration += delta;
			if(duration > 1f)
			{
				DemoDurationLabel.text = ((int)duration / 60).ToString();
				PlayerPrefsX.SetFloat(GameConstants.DemoDurationKey, duration);
			}
		}

		public void IncreaseDemoDurationPressed()
		{
			AdjustDuration(60f);
		}

		public void DecreaseDemoDurationPressed()
		{
			AdjustDuration(-60f);
		}
	}

}
