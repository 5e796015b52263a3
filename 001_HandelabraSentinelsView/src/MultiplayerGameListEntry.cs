/*
 * Fills one row of the multiplayer room list from a Photon RoomInfo. It splits the room name into
 * a title and comic number and sets the villain, environment and hero sprites from room properties
 * read through MultiplayerManager. It also shows a periodical marker. JoinRoom joins the room
 * named by this GameObject's own name, so that name must match the room.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class MultiplayerGameListEntry : MonoBehaviour
	{
		public UILabel NameLabel;
		public UILabel ComicNumber;
		public UISprite VillainSprite;
		public UISprite EnvironmentSprite;
		public UISprite[] HeroSprites;
		public UIWidget PeriodicalGameIndicator;

		public void UpdateWithRoomInfo(RoomInfo info)
		{
			// For "Big Fight # 12" this gives "Big Fight" and "12"; a name with no '#' or with
			// more than one shows whole.
			string[] nameAndNumber = info.Name.Split('#');
			
			// if the title includes a comic #, separate it to display separately
			if (nameAndNumber.Length == 2)
			{
				NameLabel.text = nameAndNumber[0].Trim();
				ComicNumber.text = nameAndNumber[1].Trim();
			}
			else
			{
				NameLabel.text = info.Name;
				ComicNumber.text = null;
			}

			string villain = MultiplayerManager.GetRoomProperty<string>("C3", info);
			string villainSprite = villain+"Character";
			if (!string.IsNullOrEmpty(villain))
			{
				// C5 maps a villain to a sprite name that overrides the default
				// villain+"Character".
				var multipleVillains = MultiplayerManager.GetRoomSimpleJSONProperty("C5", info);
				if (multipleVillains.ContainsKey(villain))
				{
					villainSprite = multipleVillains[villain] as string;
				}
			}
			VillainSprite.spriteName = villainSprite;

			string environment = MultiplayerManager.GetRoomProperty<string>("C4", info);
			EnvironmentSprite.spriteName = environment+"Environment";
			
			List<string> heroes = MultiplayerManager.GetRoomCommaSeparatedProperty("C1", info).ToList();
			// Five slots always; e.g. PlayerCount 3 shows slots 0–2 and hides 3–4. A shown slot
			// with no entry in C1 keeps its earlier sprite.
			for (int i = 0; i < 5; i++)
			{
				UISprite heroSprite = HeroSprites[i];
				if (info.PlayerCount > i)
				{
					heroSprite.gameObject.SetActive(true);

					string hero = heroes.ElementAtOrDefault(i);
					if (hero != null)
					{
						heroSprite.spriteName = hero+"Icon";
					}
				}
				else
				{
					heroSprite.gameObject.SetActive(false);
				}
			}

			string periodical = MultiplayerManager.GetRoomProperty<string>("C8", info);
			// The indicator is optional; without it the C8 value is read but unused.
			if (PeriodicalGameIndicator != null)
			{
				PeriodicalGameIndicator.gameObject.SetActive(!string.IsNullOrEmpty(periodical));
			}
		}
		
		public void JoinRoom()
		{
			Analytics.LogEvent("Multiplayer Join Available Game", false);
			MultiplayerManager.JoinRoom(this.name);
		}
	}
}
