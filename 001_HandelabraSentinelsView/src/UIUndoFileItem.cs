/*
 * One row in the undo list. It stores an undo file, shows that file's phase as its label and loads
 * the file through UIGameView when LoadUndo is called. While in a multiplayer room, it refreshes
 * its vote marker every frame.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIUndoFileItem : MonoBehaviour
	{
		public UILabel NameLabel;
		
		public UIVoteMarker VoteMarker;

		[System.NonSerialized]
		private UndoManager.UndoFile UndoFile;


		public void ConfigureWithUndoFile(UndoManager.UndoFile file)
		{
			this.UndoFile = file;

			this.NameLabel.text = file.Phase.ToFriendlyString();
		}

		public void LoadUndo()
		{
			UIGameView.Instance.Undo(this.UndoFile);
		}

		private void Update()
		{
			if (VoteMarker != null && MultiplayerManager.IsInRoom)
			{
				var playersVoting = UIGameView.Instance.GetPlayersVotingForUndoFileItem(UndoFile);
				VoteMarker.ShowVotesForPlayers(playersVoting, false);
			}
		}
	}
}
