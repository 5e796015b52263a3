using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Shows a player marker for each player voting for one answer. Callers refresh it every
    /// frame, so the markers are rebuilt only when the voters change, and a new vote from another
    /// player is heard.
    /// </summary>
    public class UIVoteMarker : MonoBehaviour
    {
        public UIGrid Grid;
        public GameObject PlayerMarkerPrefab;

        /// <summary>
        /// Shown when the votes are suggestions to a player who decides alone.
        /// </summary>
        public GameObject UnilateralIndicator;

        [NonSerialized]
        private List<int> _shownPlayerIDs = new List<int>();

        [NonSerialized]
        private bool _shownAsUnilateral;

        public void ShowVotesForPlayers(IEnumerable<Player> players, bool showAsUnilateral)
        {
            List<Player> voters = players.ToList();
            List<int> ids = voters.Select(p => p.ID).ToList();
            bool hasVotes = ids.Count > 0;
            if (gameObject.activeSelf != hasVotes)
            {
                gameObject.SetActive(hasVotes);
            }

            if (ids.SequenceEqual(_shownPlayerIDs) && showAsUnilateral == _shownAsUnilateral)
            {
                return;
            }

            if (voters.Any(p => !p.IsLocal && !_shownPlayerIDs.Contains(p.ID)) && PlayerPrefsX.GetBool(GameConstants.VotingSoundEffectsKey, GameConstants.VotingSoundEffectsDefaultValue))
            {
                EffectsHelper.PlayEffect(showAsUnilateral ? GameConstants.SuggestSoundID : GameConstants.VoteSoundID);
            }

            _shownPlayerIDs = ids;
            _shownAsUnilateral = showAsUnilateral;

            foreach (Transform child in Grid.GetChildList())
            {
                child.parent = null;
                Destroy(child.gameObject);
            }
            foreach (Player player in voters)
            {
                GameObject markerObject = NGUITools.AddChild(Grid.gameObject, PlayerMarkerPrefab);
                markerObject.GetComponent<UIPlayerMarker>().ConfigureWithPlayer(player);
            }
            Grid.repositionNow = true;

            if (UnilateralIndicator != null)
            {
                UnilateralIndicator.SetActive(showAsUnilateral && hasVotes);
            }
        }
    }
}
