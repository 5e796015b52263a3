namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Tells a decision what is being chosen; None means no kind is given.
    /// </summary>
    public enum SelectionType
    {
        None,
        ActivateAbility,
        AmbiguousDecision,
        CannotPlayCards,
        DamageType,
        DealDamage,
        DealDamageAllMagicNumber,
        DealDamageAfterUsePower,
        DealDamageSelf,
        DestroyCard,
        DrawCard,
        DiscardCard,
        DiscardFromDeck,
        DiscardHand,
        DiscardCardsToNoEffect,
        /// <summary>
        /// These three values are tied to one card group's effects.
        /// </summary>
        EnneadAnkhEffect,
        EnneadElementsEffect,
        EnneadSunEffect,
        FewestCardsInPlay,
        FinalDamageType,
        FlipCardFaceDown,
        FlipCardFaceUp,
        GainHP,
        HighestHP,
        IncreaseDamage,
        LowestHP,
        MakeDecision,
        MakeTarget,
        ModifyDamageAmount,
        MostCardsInHand,
        MostCardsInPlay,
        MostOngoingCardsInPlay,
        MoveCard,
        MoveCardNextToCard,
        MoveCardOnDeck,
        MoveCardOnBottomOfDeck,
        MoveCardToHand,
        MoveCardToPlayArea,
        MoveCardToTrash,
        MoveCardToUnderCard,
        PlayCard,
        PlayTopCard,
        /// <summary>
        /// Separate values tell which deck's top card is being played.
        /// </summary>
        PlayTopCardOfVillainDeck,
        PlayTopCardOfEnvironmentDeck,
        PlayTopCardOfVillainDeckAndEnvironmentDeck,
        PutIntoPlay,
        PutUnderCardIntoPlay,
        RedirectDamage,
        ReduceDamage,
        RemoveCardFromGame,
        ReturnToHand,
        RevealCards,
        RevealCardsFromDeck,
        SearchDeck,
        SearchLocation,
        SearchTrash,
        SelectFunction,
        SelectTarget,
        SelectTargetFriendly,
        SelectTargetNoDamage,
        SetHP,
        ShuffleTrashIntoDeck,
        SkipTurn,
        TopOrBottomOfLocation,
        TurnTaker,
        UseIncapacitatedAbility,
        UsePower,
        /// <summary>
        /// UsePowerTwice and UsePowerAgain are separate from a single UsePower.
        /// </summary>
        UsePowerTwice,
        UsePowerAgain,
    }
}
