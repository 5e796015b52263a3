using System;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Shows who a player is in an online room: name, profile colour and profile image, and
    /// whether they are ready. A marker made for a hero shows whichever player controls that hero
    /// and hides while nobody does.
    /// </summary>
    public class UIPlayerMarker : MonoBehaviour
    {
        public UILabel NameLabel;
        public UISprite ColorSprite;
        public UISprite ImageSprite;
        public GameObject ReadyIndicator;

        [NonSerialized]
        private Player _player;

        [NonSerialized]
        private string _heroIdentifier;

        public void ConfigureWithPlayer(Player player)
        {
            _heroIdentifier = null;
            _player = player;
            UpdateDisplayFromPlayer();
        }

        public void ConfigureWithHeroIdentifier(string heroIdentifier)
        {
            _heroIdentifier = heroIdentifier;
            UpdatePlayer();
        }

        /// <summary>
        /// Looks up the hero's controlling player again, for when control has changed hands.
        /// </summary>
        public void UpdatePlayer()
        {
            if (_heroIdentifier != null)
            {
                _player = MultiplayerManager.PlayerControllingHero(_heroIdentifier);
            }
            UpdateDisplayFromPlayer();
        }

        /// <summary>
        /// Reads the player's current properties, which change when they edit their profile or
        /// mark themselves ready.
        /// </summary>
        public void UpdateDisplayFromPlayer()
        {
            gameObject.SetActive(_player != null);
            if (_player == null)
            {
                return;
            }

            if (NameLabel != null)
            {
                NameLabel.text = MultiplayerManager.GetPlayerDisplayName(_player.NickName);
            }

            Color? color = _player.GetColor();
            if (ColorSprite != null && color.HasValue)
            {
                ColorSprite.color = color.Value;
            }

            string image = _player.GetImageIdentifier();
            if (ImageSprite != null && !string.IsNullOrEmpty(image))
            {
                ImageSprite.spriteName = image;
            }

            if (ReadyIndicator != null)
            {
                ReadyIndicator.SetActive(MultiplayerManager.GetPlayerProperty<bool>(SentinelsClient.PlayerIsReadyKey, _player));
            }
        }
    }
}
