namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Kinds of effect a trigger declares through ITrigger.Types.
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// Keep the values in alphabetical order when adding new ones.
        /// </summary>
        ActivateTriggers,
        AddStatusEffect,
        AddTrigger,
        CancelAction,
        ChangeDamageType,
        ChangeTriggerCriteria,
        DealDamage,
        DestroyCard,
        /// <summary>
        /// A trigger that represents the possibility of a card temporarily raising its HP to above zero at the end of this priority of actions,
        /// to prevent it being destroyed in that priority of actions.
        /// </summary>
        DestroyCardIfZeroOrLessHitPoints,
        DiscardCard,
        DrawCard,
        /// <summary>
        /// This spelling differs from SelectionType.EnneadAnkhEffect; keep both spellings as they
        /// are when matching by name.
        /// </summary>
        EnneadAnhkEffect,
        EnneadElementsEffect,
        EnneadSunEffect,
        /// <summary>
        /// A single catch-all value for effects that fit no other kind.
        /// </summary>
        FirstTrigger,
        FlipCard,
        GainHP,
        GameOver,
        /// <summary>
        /// This action shouldn't be shown to the player - it's on track to be cancelled.
        /// </summary>
        Hidden,
        ImmuneToDamage,
        /// <summary>
        /// Increase amount of HP gained in a Gain HP action.
        /// </summary>
        IncreaseHPGain,
        InhibitCard,
        IncreaseDamage,
        /// <summary>
        /// Increase the number of uses of the power currently being used.
        /// </summary>
        IncreasePowerNumberOfUses,
        /// <summary>
        /// Increase the number of actions that will occur in a particular phase.
        /// </summary>
        IncreasePhaseActionCount,
        MakeDamageIrreducible,
        MakeImmuneToDamage,
        ModifyDamageAmount,
        ModifyDamageAmountAfterCalculations,
        MoveCard,
        /// <summary>
        /// Describes a trigger that fires on a phase change, not one that skips it.
        /// </summary>
        Other,
        PlayCard,
        /// <summary>
        /// Pairs with the card-level effect that removes a target.
        /// </summary>
        PhaseChange,
        /// <summary>
        /// Prevent a phase action from occurring.
        /// </summary>
        PreventPhaseAction,
        RedirectDamage,
        ReduceDamage,
        /// <summary>
        /// Reduce amount of HP gained in a Gain HP action.
        /// </summary>
        ReduceHPGain,
        /// <summary>
        /// Reduce the number of actions that will occur in a particular phase.
        /// </summary>
        ReducePhaseActionCount,
        RemoveDecision,
        RemoveFromGame,
        /// <summary>
        /// Counterpart of AddTrigger.
        /// </summary>
        RemoveTarget,
        /// <summary>
        /// Counterpart to WouldBeDealtDamage, which fires before damage lands.
        /// </summary>
        RemoveTrigger,
        SelectDamageType,
        /// <summary>
        /// Sets the number of actions that will occur in a particular phase.
        /// </summary>
        SetPhaseActionCount,
        ShowMessage,
        ShuffleDeck,
        ShuffleTrashIntoDeck,
        /// <summary>
        /// Skip a particular phase.
        /// </summary>
        SkipPhase,
        SkipTurn,
        UsePower,
        /// <summary>
        /// Same two values as TriggerTiming, but in the model namespace.
        /// </summary>
        WouldBeDealtDamage,
    }
}
