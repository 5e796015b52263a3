/*
 * Presents a damage action in one of two modes, chosen by GameConstants.AnimatedDealDamage: an
 * animated panel or text prompts. WillPerformAction runs first and either configures the panel or
 * stores an "initiates" line built from the original amount and type. While the damage resolves,
 * other view actions such as cancels and damage type changes add lines through AddModifier.
 * DidApplyActionChanges then updates HP, the character cutout, and either the panel or a summary
 * prompt made of the initiates line, the modifiers and the result. Finally it clears the collected
 * text.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIDealDamageAction : UIGameAction
	{
        /// <summary>
        /// Used in animated mode. It is also hidden after every successful action in both modes.
        /// </summary>
        public UIDealDamagePanel DealDamagePanel;

		/// <summary>
		/// Public so UICancelAction can fill it when it is empty. It is null when the source or the
		/// original target was missing. It is not serialized, so it exists only at runtime.
		/// </summary>
		[NonSerialized]
		public string InitiatesText;

		[NonSerialized]
		private List<string> ModifierStrings = new List<string>();

        [NonSerialized]
        private List<GameAction> ModifierActions = new List<GameAction>();

		/// <summary>
		/// Every call records the text, but when the action is null nothing else happens. In
		/// animated mode the panel shows the modifier. In text mode a cancel shows the whole
		/// summary at once, for PromptDuration times the number of lines collected (two lines give
		/// twice the duration), and then clears it. Any other modifier in text mode only shows the
		/// pretend prompt text until DidApplyActionChanges.
		/// </summary>
		public IEnumerator AddModifier(GameAction action, string text)
		{
			this.ModifierStrings.Add(text);
            if (action != null)
            {
                this.ModifierActions.Add(action);
                if (GameConstants.AnimatedDealDamage)
                {
                    this.DealDamagePanel.Show();
                    yield return base.StartCoroutine(this.DealDamagePanel.DisplayModifier(action));
                }
                else if (action is CancelAction)
                {
                    string modifiers = string.Empty;
                    if (!string.IsNullOrEmpty(this.InitiatesText))
                    {
                        modifiers = this.InitiatesText + Environment.NewLine;
                    }
                    if (this.ModifierStrings.Count > 0)
                    {
                        // Each modifier is wrapped in braces. The list is rendered by
                        // ToRecursiveString with a closing brace, a newline and an opening brace
                        // as the separator.
                        modifiers += "{" + this.ModifierStrings.ToArray().ToRecursiveString("}" + Environment.NewLine + "{") + "}";
                    }
                    if (UIGameView.Instance != null)
                    {
                        yield return base.StartCoroutine(UIGameView.Instance.ShowPromptForDuration(modifiers, GameConstants.PromptDuration * this.ModifierStrings.Count));
                    }
                    this.ClearModifiers();
                }
                else
                {
                    UIGameView.Instance.ShowPrompt(GameConstants.PretendPromptText);
                }
            }
		}

		public void ClearModifiers()
		{
			this.InitiatesText = null;
			this.ModifierStrings.Clear();
            this.ModifierActions.Clear();
        }

        private void PlayDamageTypeSoundEffect()
        {
            DealDamageAction action = gameAction as DealDamageAction;
            // The effect is looked up by the name of the damage type.
            EffectsHelper.PlayEffect(action.DamageType.ToString(), null, true);
        }

		public override IEnumerator WillPerformAction()
		{
			DealDamageAction action = gameAction as DealDamageAction;
            if (GameConstants.AnimatedDealDamage)
            {
                this.DealDamagePanel.Show();
                yield return base.StartCoroutine(this.DealDamagePanel.ConfigureWithDealDamageAction(action));
            }
            else
            {
                if (action.DamageSource != null && action.OriginalTarget != null)
                {
                    // Built from the original amount, type and target, so it describes the damage
                    // as first initiated, before any modifiers applied.
                    this.InitiatesText = "[000000][i]" + action.DamageSource.Title + "[/i] initiates [b]" + action.OriginalAmount + "[/b] " + action.OriginalDamageType + " damage to [i]" + action.OriginalTarget.Title + "[/i].";
                }
                else
                {
                    this.InitiatesText = null;
                }
            }
			yield return null;
		}

		public override IEnumerator DidApplyActionChanges()
		{
			DealDamageAction action = gameAction as DealDamageAction;

            // Clears any prompt left over from modifiers before the outcome is shown.
            UIGameView.Instance.HidePrompt();

			if (action.IsSuccessful)
			{
				if (action.DidDealDamage)
				{
					// update the hp view for the target card
					UICardView view = UIGameView.Instance.FindCardViewForCard(action.Target);
					if (view != null)
					{
						view.UpdateHPView(true, null);
					}

                    // update the cutout of the target card
                    if (UIGameView.Instance.characterPanels.ContainsKey(action.Target.Owner.Identifier))
                    {
                        if (action.Target.IsCharacter)
                        {
                            UICharacterPanel characterPanel = UIGameView.Instance.characterPanels[action.Target.Owner.Identifier];
                            UICharacterCutout cutout = characterPanel.GetCutoutForCard(action.Target);
                            if (cutout != null)
                            {
                                yield return base.StartCoroutine(cutout.UpdateCutoutSpritesAsync());
                            }
                        }
                    }

                    // update the UI panel (if this DealDamageAction is the current one)
                    if (GameConstants.AnimatedDealDamage)
                    {
                        // Only the action the panel was configured with is animated, and only if
                        // its target card was not destroyed.
                        if (action == this.DealDamagePanel.DealDamageAction)
                        {
                            if (!this.DealDamagePanel.TargetCardWasDestroyed)
                            {
                                this.DealDamagePanel.Show();
                                yield return base.StartCoroutine(this.DealDamagePanel.ShowDamageAnimation());
                            }
                        }
                    }
				}

                if (!GameConstants.AnimatedDealDamage)
                {
                    if (action.Amount > 0)
                    {
                        // Here the initiates line is added only when there are modifiers; with
                        // none, the prompt is just the result line.
                        string modifiers = string.Empty;
                        if (this.ModifierStrings.Count > 0)
                        {
                            if (this.InitiatesText != null)
                            {
                                modifiers = this.InitiatesText + Environment.NewLine;
                            }
                            modifiers += "{" + this.ModifierStrings.ToArray().ToRecursiveString("}" + Environment.NewLine + "{") + "}" + Environment.NewLine;
                        }
                        // Without a damage source, the result line names only the target and the
                        // damage it took.
                        string output = modifiers + (action.DamageSource != null
                            ? "[000000][i]" + action.DamageSource.Title + "[/i] dealt [b]" + action.Amount + "[/b] " + action.DamageType + " damage to [i]" + action.Target.Title + "[/i].[-]"
                            : "[000000][i]" + action.Target.Title + "[/i] took [b]" + action.Amount + "[/b] " + action.DamageType + " damage.[-]");
                        this.PlayDamageTypeSoundEffect();
                        // The duration counts the modifiers plus the result line, so two modifiers
                        // keep the prompt up for three times PromptDuration.
                        yield return base.StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration * (this.ModifierStrings.Count + 1)));
                    }
                    else if (action.DamageSource != null && action.Target != null)
                    {
                        string modifiers = string.Empty;
                        if (!string.IsNullOrEmpty(this.InitiatesText))
                        {
                            modifiers = this.InitiatesText + Environment.NewLine;
                        }
                        if (this.ModifierStrings.Count > 0)
                        {
                            modifiers += "{" + this.ModifierStrings.ToArray().ToRecursiveString("}" + Environment.NewLine + "{") + "}";
                        }
                        string output = modifiers;
                        // The "did not deal any damage" line is added only when the damage could
                        // have been dealt. Otherwise the output just ends with the tag that closes
                        // the color.
                        if (action.CanDealDamage)
                        {
                            output += Environment.NewLine + "[000000][i]" + action.DamageSource.Title + "[/i] did not deal any damage to [i]" + action.Target.Title + "[/i].[-]";
                        }
                        else
                        {
                            output += "[-]";
                        }

                        yield return base.StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration * (this.ModifierStrings.Count + 1)));
                    }
                    else
                    {
                        UIGameView.Instance.HidePrompt();
                    }
                }

				// Modifiers and the initiates text are cleared only on this successful path, ready
				// for the next damage action.
				this.ClearModifiers();

                this.DealDamagePanel.Hide(false);
			}

		}

	}

}
