using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;

namespace Handelabra.Sentinels.View
{
	public class UIUndoDialog : MonoBehaviour
	{
		public UIGrid Grid;
		public Transform ItemPrefab;
        public UIWidget PeriodicalAwardWarningWidget;

		public void Clear()
		{
            PeriodicalAwardWarningWidget.gameObject.SetActive(false);
			// Always removes the first child until none remain, avoiding index shifts while
			// children are removed.
			while (Grid.transform.childCount > 0)
			{
				Transform child = Grid.transform.GetChild(0);
				Grid.RemoveChild(child);
				// Detaching before Destroy keeps the grid from counting the object, since Destroy
				// only finishes at the end of the frame.
				child.parent = null;
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

        public void OnDisable()
        {
            if (MultiplayerManager.IsInRoom)
            {
                // Closing the dialog sends an empty undo choice so other players see this player's
                // vote cleared.
                MultiplayerManager.SendUndo(string.Empty, true);
            }
        }

		public void Show()
		{
			this.gameObject.SetActive(true);
			// Clearing also hides the award warning; Show turns it back on only if still needed.
			this.Clear();

            Game game = UIGameView.Instance.GameController.Game;
            var undoFiles = UndoManager.GetAvailableUndoFiles(game);
            Debug.Log("Found undo files: "+undoFiles.Select(f=>f.Key).ToRecursiveString());
            TurnTaker previousTurnTaker = null;
            UIUndoTurnTakerItem turnTakerItem = null;
			foreach (UndoManager.UndoFile file in undoFiles)
			{
				// A new header starts only when the turn taker changes, so files must come grouped
				// by turn taker.
				if (file.TurnTaker != previousTurnTaker)
				{
					// Make a header for this turn taker
					previousTurnTaker = file.TurnTaker;
					Transform transform = (Transform)UnityEngine.Object.Instantiate(this.ItemPrefab);
					transform.parent = Grid.transform;
					transform.localScale = Vector3.one;
					transform.gameObject.SetActive(true);
					NGUITools.MarkParentAsChanged(transform.gameObject);

					turnTakerItem = transform.GetComponent<UIUndoTurnTakerItem>();

					turnTakerItem.NameLabel.text = previousTurnTaker.Name;
				}
				turnTakerItem.AddUndoFile(file);
			}
			Grid.repositionNow = true;

            // If we're a part of a series of games, we want to figure out what the default award is for the rest of the scenario
            // And then if we've reached the end, we want to pop up a warning.
            if (game.PeriodicalObjectID != null)
            {
                // In a multiplayer room the award lookups are made with the multiplayer flag set.
                var multiplayerCareful = MultiplayerManager.IsInRoom;
                var awardIfNotEnoughInteractions = ScenarioManager.GetAwardForPeriodical(game.PeriodicalObjectID, multiplayerCareful);
                if (awardIfNotEnoughInteractions == ScenarioManager.PeriodicalAward.None)
                {
                    // If the worst-case scenario award IS none, check whether the best possible award would be different.
                    var bestPossibleAward = ScenarioManager.GetBestPossibleAwardForPeriodical(game.PeriodicalObjectID, multiplayerCareful);
                    // The warning appears only when the guaranteed award is None while Mint is
                    // still reachable.
                    if (bestPossibleAward == ScenarioManager.PeriodicalAward.Mint)
                    {
                        PeriodicalAwardWarningWidget.gameObject.SetActive(true);
                    }
                }
            }
        }
	}
}
