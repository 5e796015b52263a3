/*
 * Maps each engine game action to the view component that animates it. One instance sits on a
 * shared GameObject that holds one component per action view type. GetAction picks the matching
 * component by the action's runtime type, stores the action on it and returns it. Because the
 * action components live on this same GameObject, the effects volume set in Start also applies to
 * the AudioSource that their PlaySoundEffect uses.
 */
using UnityEngine;

using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIGameActionFactory : MonoBehaviour
	{
	    /// <summary>
	    /// Set in Start and cleared in OnDestroy. GetAction reads it without a null check, so
	    /// GetAction must not run before Start or after destruction.
	    /// </summary>
	    public static UIGameActionFactory Instance { get; private set; }
	
		void OnDestroy()
		{
		    // Clearing the static reference stops later calls from reaching a destroyed component.
		    Instance = null;
		}
	
	    void Start()
	    {
			Instance = this;
            // This needs an AudioSource on this GameObject. The stored effects volume, or its
            // default when none is stored, is applied once at startup.
            GetComponent<AudioSource>().volume = PlayerPrefsX.GetFloat(GameConstants.EffectsVolumeKey, GameConstants.EffectsVolumeDefaultValue);
	    }
	
		/// <summary>
		/// Returns the shared view component for the action's type with gameAction set, or null
		/// after a warning. Each type maps to one reused component, so a second call for the same
		/// type overwrites gameAction on the instance that the first call returned.
		/// </summary>
		public static UIGameAction GetAction(UITurnTakerLayout turnTakerView, GameAction action)
		{
			UIGameAction uiGameAction = null;

			// Checks run from top to bottom with "is", which also matches subclasses. If an action
			// type derives from one listed earlier, the earlier branch wins, so the order matters
			// when adding entries.
			if (action is ActivateAbilityAction)
				uiGameAction = Instance.GetComponent<UIActivateAbilityAction>();
			else if (action is BulkMakeTargetsAction)
				uiGameAction = Instance.GetComponent<UIBulkMakeTargetsAction>();
			else if (action is BulkMoveCardsAction)
				uiGameAction = Instance.GetComponent<UIBulkMoveCardsAction>();
			else if (action is BulkRemoveTargetsAction)
				uiGameAction = Instance.GetComponent<UIBulkRemoveTargetsAction>();
			else if (action is CancelAction)
				uiGameAction = Instance.GetComponent<UICancelAction>();
			else if (action is ChangeActionRespondersAction)
				uiGameAction = Instance.GetComponent<UIChangeActionRespondersAction>();
			else if (action is ChangeDamageTypeAction)
				uiGameAction = Instance.GetComponent<UIChangeDamageTypeAction>();
			else if (action is ChangeMaximumHPAction)
				uiGameAction = Instance.GetComponent<UIChangeMaximumHPAction>();
			else if (action is DealDamageAction)
				uiGameAction = Instance.GetComponent<UIDealDamageAction>();
			else if (action is DestroyCardAction)
				uiGameAction = Instance.GetComponent<UIDestroyCardAction>();
			else if (action is DiscardCardAction)
				uiGameAction = Instance.GetComponent<UIDiscardCardAction>();
			else if (action is DrawCardAction)
				uiGameAction = Instance.GetComponent<UIDrawCardAction>();
			else if (action is FlipCardAction)
				uiGameAction = Instance.GetComponent<UIFlipCardAction>();
			else if (action is GainHPAction)
				uiGameAction = Instance.GetComponent<UIGainHPAction>();
			else if (action is GameOverAction)
				uiGameAction = Instance.GetComponent<UIGameOverAction>();
            else if (action is ImmediatelyEndTurnAction)
                uiGameAction = Instance.GetComponent<UIImmediatelyEndTurnAction>();
            else if (action is ImmuneToDamageAction)
                uiGameAction = Instance.GetComponent<UIImmuneToDamageAction>();
            else if (action is IncreaseDamageAction)
				uiGameAction = Instance.GetComponent<UIIncreaseDamageAction>();
			else if (action is IncreaseHPGainAction)
				uiGameAction = Instance.GetComponent<UIIncreaseHPGainAction>();
			else if (action is IncreasePhaseActionCountAction)
				uiGameAction = Instance.GetComponent<UIIncreasePhaseActionCountAction>();
			else if (action is MakeDamageIrreducibleAction)
				uiGameAction = Instance.GetComponent<UIMakeDamageIrreducibleAction>();
			else if (action is MakeDecisionAction)
				uiGameAction = Instance.GetComponent<UIMakeDecisionAction>();
			else if (action is MakeDecisionsAction)
				uiGameAction = Instance.GetComponent<UIMakeDecisionsAction>();
            else if (action is MakeTargetAction)
				uiGameAction = Instance.GetComponent<UIMakeTargetAction>();
            else if (action is MessageAction)
				uiGameAction = Instance.GetComponent<UIMessageAction>();
			else if (action is MoveCardAction)
				uiGameAction = Instance.GetComponent<UIMoveCardAction>();
            else if (action is PlayCardAction)
				uiGameAction = Instance.GetComponent<UIPlayCardAction>();
			else if(action is PhaseChangeAction)
				uiGameAction = Instance.GetComponent<UIPhaseChangeAction>();
			else if(action is PreventPhaseAction)
				uiGameAction = Instance.GetComponent<UIPreventPhaseAction>();
			else if (action is RedirectDamageAction)
				uiGameAction = Instance.GetComponent<UIRedirectDamageAction>();
			else if (action is ReduceDamageAction)
				uiGameAction = Instance.GetComponent<UIReduceDamageAction>();
			else if (action is ReducePhaseActionCountAction)
				uiGameAction = Instance.GetComponent<UIReducePhaseActionCountAction>();
			else if (action is RemoveTargetAction)
				uiGameAction = Instance.GetComponent<UIRemoveTargetAction>();
			else if (action is RevealCardsAction)
				uiGameAction = Instance.GetComponent<UIRevealCardsAction>();
			else if (action is SetHPAction)
				uiGameAction = Instance.GetComponent<UISetHPAction>();
			else if (action is SetPhaseActionCountAction)
				uiGameAction = Instance.GetComponent<UISetPhaseActionCountAction>();
			else if (action is ShuffleCardsAction)
				uiGameAction = Instance.GetComponent<UIShuffleCardsAction>();
			else if (action is SkipToNextTurnAction)
				uiGameAction = Instance.GetComponent<UISkipToNextTurnAction>();
			else if (action is TargetEntersPlayAction)
				uiGameAction = Instance.GetComponent<UITargetEntersPlayAction>();
			else if (action is UnlockPromoCardAction)
				uiGameAction = Instance.GetComponent<UIUnlockPromoCardAction>();
			else if (action is UseIncapacitatedAbilityAction)
				uiGameAction = Instance.GetComponent<UIUseIncapacitatedAbilityAction>();
			else if (action is UsePowerAction)
				uiGameAction = Instance.GetComponent<UIUsePowerAction>();
			else
			{
				// An unmatched action leaves uiGameAction null, so this warning is followed by the
				// null warning below.
				Debug.LogWarning("Action not found: " + action.ToString());
			}

			if (uiGameAction != null)
			{
				// This binds the component to this action until the next GetAction call for the
				// same type.
				uiGameAction.gameAction = action;
			}
			else
			{
				Debug.LogWarning("UIGameAction component is null for action: " + action.ToString() + ". Did you add it to the UIGameActionFactory?");
			}
			
			return uiGameAction;
		}
	}
}
