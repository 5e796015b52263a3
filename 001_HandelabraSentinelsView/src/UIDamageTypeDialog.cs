/*
 * Shows a decision as a grid of damage-type buttons, one per presentation button title.
 * ShowDecision runs the base dialog setup, whose virtual Clear call removes the previous buttons.
 * For each title, AddItem instantiates the prefab, then a numbered key binding, an answer index, a
 * restricted-answer check and an optional label color are applied before the dialog fades in.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.View
{
	public class UIDamageTypeDialog : UIDecisionDialog
	{	
		#region Inspector Fields
		
		public UIGrid Grid;

		public GameObject DamageTypeButtonPrefab;

		#endregion

		#region Fields
	
		/// <summary>
		/// Tracks every button this dialog has created so Clear can detach and destroy them.
		/// </summary>
		[System.NonSerialized]
		private List<GameObject> buttons = new List<GameObject>();
		
		#endregion Fields
		
		#region Public Overrides
		
		public override void Clear()
		{
			// The base clears the presentation, card views and damage box; this override adds
			// removal of the buttons.
			base.Clear();
			
			foreach (var obj in buttons)
			{
				// Destroy only takes effect later in the frame, so the child is detached from the
				// grid first.
				Grid.RemoveChild(obj.transform);
				Destroy(obj);
			}
			buttons.Clear();		
		}
		
		public override void ShowDecision(UIDecisionPresentation presentation)
		{
			// The base call triggers Clear, so buttons from an earlier decision are gone before
			// new ones are added.
			base.ShowDecision(presentation);
			
			int index = 0;
			foreach (var buttonText in presentation.ButtonTitles)
			{
				var button = AddItem(buttonText);
				// Key numbering starts at 1, so the first button binds to item 1.
				ApplyKeyBinding(button.Button, index + 1);

				int answerIndex = index;
				if (presentation.ButtonIndexes != null)
				{
					// ButtonIndexes maps a button position to a decision answer index: with {2,
					// 5}, the second button answers index 5. Without it, position and answer index
					// are equal.
					answerIndex = presentation.ButtonIndexes.ElementAt(index);
				}
				
				// With a restricted answer, only the matching button is enabled, and only that
				// button gets its answer wired.
				if (presentation.RestrictedAnswerIndex != null)
				{
					// For example, RestrictedAnswerIndex 5 with indexes {2, 5} disables the first
					// button and enables the second.
					button.Button.isEnabled = answerIndex == presentation.RestrictedAnswerIndex.Value;
				}
				if (presentation.RestrictedAnswerIndex == null || button.Button.isEnabled)
				{
					var answer = button.DecisionAnswer;
					answer.DecisionPresentation = presentation;
					answer.AnswerIndex = answerIndex;
				}

				if (presentation.ButtonColors != null)
				{
					// A shorter color list gives the remaining labels default(Color).
					Color color = presentation.ButtonColors.ElementAtOrDefault(index);
					button.Label.color = color;
				}

				index++;	
			}

			// Fades the whole dialog to full opacity over DialogAppearDuration.
			TweenAlpha.Begin(gameObject, GameConstants.DialogAppearDuration, 1f);
		}
		
		#endregion
		
		#region Public Methods
		
		public UIDamageTypeButton AddItem(string buttonText)
		{
			// The prefab is instantiated as a child of the grid and its scale is reset to one.
			GameObject item = NGUITools.AddChild(Grid.gameObject, DamageTypeButtonPrefab);
			item.transform.localScale = Vector3.one;

			var button = item.GetComponent<UIDamageTypeButton>();
			button.Label.text = buttonText;
			// The sprite name is the button text itself, so the atlas needs a sprite named after
			// each title.
			button.DamageTypeSprite.spriteName = buttonText;

			// Makes the grid lay out its children again on its next update.
			Grid.repositionNow = true;
			buttons.Add(item);

			return button;
		}
		
		#endregion
		
		#region Private Methods
		
		private void ApplyKeyBinding(UIButton uiButton, int index)
		{
			if(uiButton != null)
			{
				// A new binding component is added on every call and is active in the DecisionList
				// keyboard context. A null button is ignored.
				UICustomKeyBinding binding = uiButton.gameObject.AddComponent<UICustomKeyBinding>();
				binding.Contexts = new KeyboardContext[]{KeyboardContext.DecisionList};
				binding.CustomInputCode = UICustomKeyBinding.GetInputCodeForItem(index);
				binding.SearchForKeyboardHint();
				binding.ShowHintPolicy = KeyboardHintPolicy.Some;

				string keyToDisplay = UICustomKeyBinding.GetOutputForIndex(index);
				if(keyToDisplay != null)
				{
					// When no key text exists for this index, the binding still works but its hint
					// is hidden.
					binding.SetKeyboardHintText(keyToDisplay);
				}
				else
				{
					binding.HideKeyboardHint();
				}
			}
		}
		
		#endregion
	}
}
