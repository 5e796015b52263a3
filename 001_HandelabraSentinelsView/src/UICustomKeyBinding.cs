/*
 * Extends the NGUI key binding so a key or a custom input button acts on this object only when the
 * KeyboardController's context and subcontext match. It also shows or hides a keyboard hint found
 * among the object's children. Update registers the binding with the controller on any key press.
 * On key down it sends a press and hides the listed objects; on key up it sends a release, a click
 * if that press was seen, and selection. GlobalEnabled turns off key detection for every binding
 * at once.
 */
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;


namespace Handelabra.Sentinels.View
{
	public class UICustomKeyBinding : UIKeyBinding
	{
		/// <summary>
		/// Static, so it applies to every binding.
		/// </summary>
		public static bool GlobalEnabled = true;

		public KeyboardContext[] Contexts;

		public bool ActiveInAllContexts = false;

		public InputCode CustomInputCode;

		public GameObject[] HideWhenPressed;

		public string Subcontext;

		public UIKeyboardHint KeyboardHint;

		public bool KeepKeyboardHintHidden;

		public int? KeyboardHintIndex;

		public bool InvertSubcontextMatch;

		public bool ManualKeyboardHintUpdating;

		public KeyboardHintPolicy ShowHintPolicy = KeyboardHintPolicy.All;

		protected override void Start()
		{
			base.Start();
		}

		/// <summary>
		/// Unregisters so the controller keeps no destroyed binding.
		/// </summary>
		private void OnDestroy()
		{
			if (KeyboardController.Instance != null)
			{
				KeyboardController.Instance.RemoveKeyBinding(this);
			}
		}

		/// <summary>
		/// Does nothing when ManualKeyboardHintUpdating is set. The hint shows only if a controller
		/// exists, the controller allows it, and KeepKeyboardHintHidden is false; otherwise it is
		/// hidden.
		/// </summary>
		public void UpdateKeyboardHintVisibility()
		{
			if (!ManualKeyboardHintUpdating)
			{
				if (KeyboardHint == null)
				{
					SearchForKeyboardHint();
				}

				if (KeyboardController.Instance != null && KeyboardController.Instance.ShouldShowKeyboardHint(this) && !KeepKeyboardHintHidden)
				{
					ShowKeyboardHint();
				}
				else
				{
					HideKeyboardHint();
				}
			}
		}

		public void ShowKeyboardHintIfPermitted()
		{
		}

		private void ShowKeyboardHint()
		{
			if (KeyboardHint != null)
			{
				KeyboardHint.gameObject.SetActive(true);
			}
		}

		public void HideKeyboardHint()
		{
			if (KeyboardHint != null)
			{
				KeyboardHint.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Maps 1 through 12 to the item input codes. Any other index, including 0 or a negative,
		/// gives ItemDefault.
		/// </summary>
		public static InputCode GetInputCodeForItem(int index)
		{
			return index switch
			{
				1 => InputCode.Item1,
				2 => InputCode.Item2,
				3 => InputCode.Item3,
				4 => InputCode.Item4,
				5 => InputCode.Item5,
				6 => InputCode.Item6,
				7 => InputCode.Item7,
				8 => InputCode.Item8,
				9 => InputCode.Item9,
				10 => InputCode.Item10,
				11 => InputCode.Item11,
				12 => InputCode.Item12,
				_ => InputCode.ItemDefault,
			};
		}

		protected override void Update()
		{
			// Registration happens lazily, on any key press while the controller is enabled.
			if (Input.anyKeyDown && KeyboardController.Instance != null &&
			    KeyboardController.Instance.enabled)
			{
				KeyboardController.Instance.AddKeyBindingIfMissing(this);
			}

			if (IsKeyDown() || IsKeyUp())
			{
				if (KeyboardController.Instance != null && KeyboardController.Instance.enabled &&
				    IsInContext(KeyboardController.Instance.Context) &&
				    IsInSubcontext(KeyboardController.Instance.Subcontext))
				{
					// Ignored when neither a key nor a custom code is assigned, or when the
					// required modifier is not held.
					if (IsNoInputAssigned() || !IsModifierActive())
					{
						return;
					}

					if (action == Action.PressAndClick || action == Action.All)
					{
						if (UICamera.inputHasFocus)
						{
							return;
						}

						// Presents the key as a mouse touch on this object, so NGUI's press and
						// click handlers see this object as current. The touch is cleared
						// afterwards.
						UICamera.currentTouch = UICamera.controller;
						UICamera.currentScheme = UICamera.ControlScheme.Mouse;
						UICamera.currentTouch.current = gameObject;

						if (IsKeyDown())
						{
							mPress = true;
							OnBindingPress(true);
							HideOthers();
						}

						if (IsKeyUp())
						{
							OnBindingPress(false);

							// A click fires only when the key up follows a key down that this
							// binding saw.
							if (mPress)
							{
								OnBindingClick();
								mPress = false;
							}
						}

						UICamera.currentTouch.current = null;
					}

					if (action == Action.Select || action == Action.All)
					{
						if (IsKeyUp())
						{
							// For input fields, a key up flagged by mIgnoreUp is swallowed once,
							// and selection is skipped while another input has focus.
							if (mIsInput)
							{
								if (!mIgnoreUp && !UICamera.inputHasFocus)
								{
									UICamera.selectedObject = gameObject;
								}

								mIgnoreUp = false;
							}
							else
							{
								UICamera.selectedObject = gameObject;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// ActiveInAllContexts takes precedence. With no Contexts array, the binding belongs to no
		/// context.
		/// </summary>
		public bool IsInContext(KeyboardContext context)
		{
			if (ActiveInAllContexts)
			{
				return true;
			}

			if (Contexts != null)
			{
				return Contexts.Contains(context);
			}

			return false;
		}

		public bool IsInSubcontext(string subcontext)
		{
			// A null or empty value on either side matches everything. Otherwise the match is
			// exact, and it is inverted when InvertSubcontextMatch is set: with Subcontext "A" and
			// inversion on, "A" gives false and "B" gives true.
			if (Subcontext == null || subcontext == null || Subcontext == string.Empty || subcontext == string.Empty)
			{
				return true;
			}

			bool isMatching = Subcontext == subcontext;
			if (InvertSubcontextMatch)
			{
				return !isMatching;
			}

			return isMatching;
		}

		private void HideOthers()
		{
			if (HideWhenPressed != null)
			{
				foreach (GameObject gameObject in HideWhenPressed)
				{
					gameObject.SetActive(false);
				}
			}
		}

		private bool IsNoInputAssigned()
		{
			return keyCode == KeyCode.None && CustomInputCode == InputCode.None;
		}

		private bool IsKeyDown()
		{
			return GlobalEnabled && (Input.GetKeyDown(keyCode) || Input.GetButtonDown(CustomInputCode.ToString()));
		}

		private bool IsKeyUp()
		{
			return GlobalEnabled && (Input.GetKeyUp(keyCode) || Input.GetButtonUp(CustomInputCode.ToString()));
		}

		public void SearchForKeyboardHint()
		{
			if (this)
			{
				// Searches inactive children too. It falls back to the first hint, or null, when
				// the index is unset or out of range.
				UIKeyboardHint[] hints = gameObject.GetComponentsInChildren<UIKeyboardHint>(true);
				if (KeyboardHintIndex.HasValue && KeyboardHintIndex.Value < hints.Count())
				{
					KeyboardHint = hints[KeyboardHintIndex.Value];
				}
				else
				{
					KeyboardHint = hints.FirstOrDefault();
				}
			}
		}

		public static string GetOutputForIndex(int index)
		{
			// Indexes below 10 print as their number, so 3 gives "3". Indexes 10 to 12 give "0",
			// "-" and "=", matching GetInputCodeForItem's range; anything higher gives null.
			if (index < 10)
			{
				return string.Empty + index;
			}

			return index switch
			{
				10 => "0",
				11 => "-",
				12 => "=",
				_ => null,
			};
		}

		/// <summary>
		/// KeyboardHint must already be set, for example by SearchForKeyboardHint.
		/// </summary>
		public void SetKeyboardHintText(string text)
		{
			KeyboardHint.SetHintText(text);
		}
	}
}
