using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Shown when a player leaves an online game: names them and lists each hero nobody controls
    /// any more, with a button for taking control of it. The list follows control as it changes.
    /// </summary>
    public class UIReassignHeroesPanel : MonoBehaviour
    {
        public UILabel MessageLabel;
        public UIGrid HeroGrid;
        public GameObject HeroButtonPrefab;
        public UIButton CloseButton;

        [System.NonSerialized]
        private string _message;

        [System.NonSerialized]
        private List<string> _shownHeroes = new List<string>();

        public void ShowForPlayerLeft(int playerID, bool isComingBack, bool isInactive)
        {
            if (PlayerPrefsX.GetBool(GameConstants.LeaveJoinSoundEffectsKey, GameConstants.LeaveJoinSoundEffectsDefaultValue))
            {
                EffectsHelper.PlayEffect(GameConstants.LeftSoundID);
            }

            Player player = MultiplayerManager.GetPlayerById(playerID, true);
            string name = player != null ? MultiplayerManager.GetPlayerDisplayName(player.NickName) : "A player";
            _message = name + " has left the game.";
            if (isComingBack || isInactive)
            {
                _message += " They may come back.";
            }

            gameObject.SetActive(true);
            _shownHeroes = null;
            Refresh();
        }

        void Awake()
        {
            EventDelegate.Add(CloseButton.onClick, new EventDelegate.Callback(Close));
        }

        void Update()
        {
            Refresh();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void Refresh()
        {
            List<string> heroes = MultiplayerManager.GetOrphanedHeroes().ToList();
            if (_shownHeroes != null && heroes.SequenceEqual(_shownHeroes))
            {
                return;
            }
            _shownHeroes = heroes;

            MessageLabel.text = heroes.Count > 0 ? _message + " Who will control their heroes?" : _message;

            foreach (Transform child in HeroGrid.GetChildList())
            {
                child.parent = null;
                Destroy(child.gameObject);
            }
            foreach (string hero in heroes)
            {
                GameObject button = NGUITools.AddChild(HeroGrid.gameObject, HeroButtonPrefab);
                button.name = hero;
                button.GetComponentInChildren<UILabel>().text = DeckDefinitionCache.GetDeckDefinition(hero).Name;
                string heroIdentifier = hero;
                UIEventListener.Get(button).onClick = go =>
                {
                    MultiplayerManager.StartControllingHero(heroIdentifier);
                    // The room's master sets the control itself and hears no change of it: the markers and the
                    // hero's pending decision are brought up to date here.
                    UIGameView.Instance.MultiplayerPropertiesChanged();
                };
            }
            HeroGrid.repositionNow = true;
        }
    }
}
