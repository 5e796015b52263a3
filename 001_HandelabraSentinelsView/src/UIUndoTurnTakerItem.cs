/*
 * Groups the undo rows for one turn taker. Each AddUndoFile call creates a row from the prefab
 * inside the grid, configures it with the file and asks the grid to reposition.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIUndoTurnTakerItem : MonoBehaviour
	{
		public UILabel NameLabel;

		public UIGrid Grid;
		public Transform ItemPrefab;

		public void AddUndoFile(UndoManager.UndoFile file)
		{
			Transform transform = (Transform)UnityEngine.Object.Instantiate(this.ItemPrefab);
			transform.parent = Grid.transform;
			transform.localScale = Vector3.one;
			transform.gameObject.SetActive(true);
			NGUITools.MarkParentAsChanged(transform.gameObject);
			// The first row added gets the prefix 99 and the second 98, so the prefixes fall as
			// rows are added.
			transform.name = (100 - Grid.transform.childCount) + " " + file.Key;

			var item = transform.GetComponent<UIUndoFileItem>();
			item.ConfigureWithUndoFile(file);
			Grid.repositionNow = true;
		}
	}
}
