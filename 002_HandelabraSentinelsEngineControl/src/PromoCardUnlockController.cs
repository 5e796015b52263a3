/*
 * Abstract base for one promo card's unlock rule. A subclass supplies IsUnlockPossibleThisGame and
 * CheckForUnlock(GameAction), and PromoCardManager calls both of them. To write those checks, a
 * subclass uses the protected helpers. They query the GameController, its cards and turn takers,
 * and the game journal, which covers this turn or the whole game. The constructor stores the turn
 * taker and promo identifiers. Card uses them to build, on first read, a standalone copy of the
 * promo card from the cached deck definition. That copy sits in the out-of-game location of a new
 * TurnTaker rather than among the running game's cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public abstract class PromoCardUnlockController
    {
        /// <summary>
        /// Cache for the Card property. It stays null until a read finds a matching promo
        /// definition.
        /// </summary>
        private Card _card = null;
        protected GameController GameController;
        /// <summary>
        /// PromoCardManager reads this to skip candidates in CheckForUnlocks and to answer
        /// IsPromoCardUnlocked.
        /// </summary>
        public bool IsUnlocked = false;

        // Whether the unlock is possible this game.
        public abstract bool IsUnlockPossibleThisGame();
        /// <summary>
        /// Called by PromoCardManager.CheckForUnlocks for each action while the promo is not
        /// unlocked and still possible. Returning true reports the action as completing the unlock.
        /// </summary>
        public abstract bool CheckForUnlock(GameAction action);

        /// <summary>
        /// If either identifier is null, Card always returns null.
        /// </summary>
        public PromoCardUnlockController(GameController gameController, string turnTakerIdentifier, string promoIdentifier)
        {
            GameController = gameController;
            this.TurnTakerIdentifier = turnTakerIdentifier;
            this.PromoIdentifier = promoIdentifier;
        }

        public Journal Journal
        {
            get
            {
                return GameController.Game.Journal;
            }
        }

        public Card Card
        {
            get
            {
                // When no promo definition matches, _card stays null and the deck lookup runs
                // again on the next read.
                if (_card == null && TurnTakerIdentifier != null && PromoIdentifier != null)
                {
                    // We have to retrieve the actual card from a temporary deck instance.
                    DeckDefinition deckDefinition = DeckDefinitionCache.GetDeckDefinition(TurnTakerIdentifier);
                    CardDefinition definition = deckDefinition.PromoCardDefinitions.Where(c => c.PromoIdentifier == PromoIdentifier).FirstOrDefault();
                    if (definition != null)
                    {
                        // A new TurnTaker is built from the deck definition so the card has an
                        // owner and an OutOfGame location without being added to the running game.
                        TurnTaker tt = new TurnTaker(null, deckDefinition, PromoIdentifier);
                        _card = new Card(definition, tt, 0);
                        _card.Location = tt.OutOfGame;
                    }
                }
                return _card;
            }
        }

        public string TurnTakerIdentifier { get; private set; }
        public string PromoIdentifier { get; private set; }

        #region Helper Functions
        /// <summary>
        /// Without a second identifier, only the turn taker's presence is checked. If the second
        /// identifier equals the character card's identifier, the base character must be in use,
        /// with no promo identifier. Any other value must equal the character card's promo
        /// identifier. For example, passing the base identifier while that hero plays a promo
        /// variant gives false.
        /// </summary>
        protected bool IsInGame(string turnTakerIdentifier, string characterOrPromoIdentifier = null)
        {
            bool identifierIsInGame = GameController.IsTurnTakerInGame(turnTakerIdentifier);
            if (identifierIsInGame && characterOrPromoIdentifier != null)
            {
                TurnTakerController ttc = GameController.FindTurnTakerController(turnTakerIdentifier);
                // If we are matching on the original hero, then we want to make sure they are not a promo card.
                if (ttc.CharacterCard.Identifier == characterOrPromoIdentifier)
                {
                    identifierIsInGame &= ttc.CharacterCard.Definition.PromoIdentifier == null;
                }
                else
                {
                    // Otherwise we want to match against the promo identifier.
                    identifierIsInGame &= ttc.CharacterCard.Definition.PromoIdentifier == characterOrPromoIdentifier;
                }
            }

            return identifierIsInGame;
        }

        /// <summary>
        /// Every turn taker listed must pass IsInGame, and an empty array gives true. The
        /// dictionary maps a turn taker identifier to the character or promo identifier to require,
        /// and a turn taker missing from it is checked for presence only.
        /// </summary>
        protected bool AreInGame(string[] turnTakerIdentifiers, Dictionary<string, string> characterOrPromoIdentifiers = null)
        {
            foreach (var identifier in turnTakerIdentifiers)
            {
                string promoIdentifier = null;
                if (characterOrPromoIdentifiers != null && characterOrPromoIdentifiers.ContainsKey(identifier))
                {
                    promoIdentifier = characterOrPromoIdentifiers[identifier];
                }

                if (!IsInGame(identifier, promoIdentifier))
                {
                    return false;
                }
            }

            return true;
        }

        protected bool IsCharacterInGame(string cardIdentifier)
        {
            // A card matches either by its own identifier or, if it is a promo card, by its promo
            // identifier. Location is not checked here.
            return GameController.FindCardsWhere(c => (c.Identifier == cardIdentifier || (c.IsPromoCard && c.Definition.PromoIdentifier == cardIdentifier))).Count() > 0;
        }

        protected bool WasPlayedThisTurn(string identifier)
        {
            // Matches on the identifier of each card played this turn, as recorded in the journal.
            return GameController.Game.Journal.PlayCardEntriesThisTurn().Any(e => e.CardPlayed.Identifier == identifier);
        }
        
        protected IEnumerable<UsePowerJournalEntry> GetUsePowerEntriesThisTurn()
        {
            return GameController.Game.Journal.UsePowerEntriesThisTurn();
        }
        
        protected IEnumerable<DealDamageJournalEntry> GetDealDamageEntriesThisTurn()
        {
            return GameController.Game.Journal.DealDamageEntriesThisTurn();
        }

        protected bool DidJustFlip(GameAction action, string identifier)
        {
            // Any action other than a FlipCardAction gives false.
            return action is FlipCardAction && DidJustFlip((FlipCardAction)action, identifier);
        }

        protected bool DidJustFlip(FlipCardAction action, string identifier)
        {
            return action.CardToFlip.Card.Identifier == identifier;
        }

        protected bool IsInPlayAndNotUnderCard(string identifier)
        {
            return GameController.IsCardInPlayAndNotUnderCard(identifier);
        }

        protected bool IsInPlayAndNotUnderCard(Func<Card, bool> criteria)
        {
            // Counts only cards in play and not under another card that also meet the caller's
            // criteria.
            return GameController.FindCardsWhere(c => c.IsInPlayAndNotUnderCard && criteria(c)).Count() > 0;
        }

        protected bool AreInPlayAndNotUnderCard(IEnumerable<string> identifiers)
        {
            // Every identifier must be in play and not under a card, and an empty sequence gives
            // true.
            return identifiers.All(s => IsInPlayAndNotUnderCard(s));
        }

        protected bool AreAllInPlay(Func<Card, bool> cardCriteria)
        {
            // FindCardsWhere is called with a second argument of true here. If no card meets the
            // criteria, All gives true.
            return GameController.FindCardsWhere(cardCriteria, true).All(c => c.IsInPlayAndNotUnderCard);
        }

        protected bool AreAnyInPlay(Func<Card, bool> cardCriteria)
        {
            // This check uses IsInPlay instead of IsInPlayAndNotUnderCard, which differs from
            // AreAllInPlay.
            return GameController.FindCardsWhere(cardCriteria, true).Any(c => c.IsInPlay);
        }

        protected bool WasInPlayBeforeMoveThisTurn(string identifier)
        {
            IEnumerable<MoveCardJournalEntry> entries = Journal.MoveCardEntriesThisTurn();
            // True if any move this turn took the card out of a location that was in play and not
            // under a card.
            return entries.Any(m => m.Card.Identifier == identifier && m.FromLocation.IsInPlayAndNotUnderCard);
        }

        protected bool WasInPlayBeforeMoveThisTurn(Func<Card, bool> cardCriteria)
        {
            // Filters the moves to cards meeting the criteria first, then requires a move out of
            // an in-play location that was not under a card.
            IEnumerable<MoveCardJournalEntry> entries = Journal.MoveCardEntriesThisTurn().Where(e => cardCriteria(e.Card));
            return entries.Any(m => m.FromLocation.IsInPlayAndNotUnderCard);
        }

        protected bool WasMovedFromInPlayToOutOfGameThisTurn(string identifier)
        {
            IEnumerable<MoveCardJournalEntry> entries = Journal.MoveCardEntriesThisTurn();
            IEnumerable<BulkMoveCardsJournalEntry> bulkEntries = Journal.BulkMoveCardsEntriesThisTurn();
            // Moves are recorded as single or bulk journal entries, so both kinds are searched.
            bool standardMove = entries.Any(
                m => m.Card.Identifier == identifier && m.FromLocation.IsInPlayAndNotUnderCard && m.ToLocation.IsOutOfGame
            );
            // A bulk entry has one origin and one destination for all its cards, so it matches if
            // any of its cards has the identifier.
            bool bulkMove = bulkEntries.Any(
                m => m.Cards.Any(c => c.Identifier == identifier) && m.FromLocation.IsInPlayAndNotUnderCard && m.ToLocation.IsOutOfGame
            );
            return standardMove || bulkMove;
        }

        protected bool WereCardsMovedFromInPlayToOutOfGameThisTurn(IEnumerable<string> identifiers)
        {
            // Every identifier must match, and an empty sequence gives true.
            return identifiers.All(i => WasMovedFromInPlayToOutOfGameThisTurn(i));
        }

        protected bool WasDestroyedThisTurn(string cardIdentifier, Func<DestroyCardJournalEntry, bool> additionalCriteria = null)
        {
            if (additionalCriteria == null)
            {
                // With no extra criteria, every destroy entry for the card counts.
                additionalCriteria = delegate (DestroyCardJournalEntry e) { return true; };
            }

            return Journal.DestroyCardEntriesThisTurn().Any(e => e.Card.Identifier == cardIdentifier && additionalCriteria(e));
        }

        protected bool IsCardFlipped(string cardIdentifier)
        {
            return GameController.FindCardController(cardIdentifier).Card.IsFlipped;
        }

        protected bool DidDealMostRecentDamage(string damageSourceIdentifier, string targetIdentifier, Func<DealDamageJournalEntry, bool> additionalCriteria = null)
        {
            return DidDealMostRecentDamage(c => c.Identifier == damageSourceIdentifier, targetIdentifier, additionalCriteria);
        }

        protected bool DidDealMostRecentDamage(Func<Card, bool> damageSourceCriteria, string targetIdentifier, Func<DealDamageJournalEntry, bool> additionalCriteria = null)
        {
            if (additionalCriteria == null)
            {
                additionalCriteria = delegate (DealDamageJournalEntry e) { return true; };
            }

            // The latest damage entry is chosen by target alone, and only then are the source and
            // extra criteria checked. For example, if A hits T and then B hits T,
            // DidDealMostRecentDamage for A on T is false.
            DealDamageJournalEntry damageEntry = Journal.MostRecentDealDamageEntry(delegate (DealDamageJournalEntry e) { return e.TargetCard.Identifier == targetIdentifier; });
            return (damageEntry != null && damageSourceCriteria(damageEntry.SourceCard) && additionalCriteria(damageEntry));
        }

        protected bool AreHitPointsZeroOrLess(string cardIdentifier)
        {
            // A card without a HitPoints value gives false instead of counting as zero.
            return GameController.FindCardController(cardIdentifier).Card.HitPoints.HasValue && GameController.FindCardController(cardIdentifier).Card.HitPoints <= 0;
        }

        protected bool DidDealFinalDamage(string damageSourceIdentifier, string targetIdentifier, Func<DealDamageJournalEntry, bool> additionalCriteria = null)
        {
            // Combines the string overload of DidDealMostRecentDamage with the target's hit points
            // being zero or less right now.
            return (DidDealMostRecentDamage(damageSourceIdentifier, targetIdentifier, additionalCriteria) && AreHitPointsZeroOrLess(targetIdentifier));
        }

        /// <summary>
        /// Unlike the string overload, this one filters the damage entry by source first. It then
        /// ties that entry to the target's most recent flip when the target is a hero character
        /// card, and to its most recent destroy otherwise. The entries are tied by comparing
        /// CardThatCausedDamageToOccur with the CardSource of the flip or destroy entry. A missing
        /// entry gives false.
        /// </summary>
        protected bool DidDealFinalDamage(Func<Card, bool> damageSourceCriteria, string targetIdentifier, Func<DealDamageJournalEntry, bool> additionalCriteria = null)
        {
            DealDamageJournalEntry damageEntry = FindMostRecentDamage(damageSourceCriteria, targetIdentifier, additionalCriteria);
            CardController cardController = GameController.FindCardController(targetIdentifier);
            if (cardController is HeroCharacterCardController)
            {
                FlipCardJournalEntry flipEntry = FindMostRecentFlip(targetIdentifier);
                if (damageEntry != null && flipEntry != null)
                {
                    return damageEntry.CardThatCausedDamageToOccur == flipEntry.CardSource;
                }
            }
            else
            {
                DestroyCardJournalEntry destroyEntry = FindMostRecentDestroy(targetIdentifier);
                if (damageEntry != null && destroyEntry != null)
                {
                    return damageEntry.CardThatCausedDamageToOccur == destroyEntry.CardSource;
                }
            }
            return false;
        }

        protected DealDamageJournalEntry FindMostRecentDamage(Func<Card, bool> damageSourceCriteria, string targetIdentifier, Func<DealDamageJournalEntry, bool> additionalCriteria = null)
        {
            if (additionalCriteria == null)
            {
                additionalCriteria = delegate (DealDamageJournalEntry e) { return true; };
            }

            // The target, the source criteria and the extra criteria are applied together, so this
            // returns the latest entry meeting all three, or whatever the journal returns when
            // none does.
            return Journal.MostRecentDealDamageEntry(delegate (DealDamageJournalEntry e) { return e.TargetCard.Identifier == targetIdentifier && damageSourceCriteria(e.SourceCard) && additionalCriteria(e); });
        }

        protected DestroyCardJournalEntry FindMostRecentDestroy(string targetIdentifier)
        {
            return Journal.MostRecentDestroyCardEntry(delegate (DestroyCardJournalEntry e) { return e.Card.Identifier == targetIdentifier; });
        }

        protected FlipCardJournalEntry FindMostRecentFlip(string cardIdentifier)
        {
            return Journal.MostRecentFlipCardEntry(delegate (FlipCardJournalEntry e) { return e.Card.Identifier == cardIdentifier; });
        }

        protected bool IsGameOver(GameAction gameAction)
        {
            return gameAction is GameOverAction;
        }

        /// <summary>
        /// The default ending is VillainDestroyedVictory. Both a victory result and the exact
        /// ending must hold, and any action that is not a GameOverAction gives false.
        /// </summary>
        protected bool IsGameOverVictory(GameAction gameAction, EndingResult endingResult = EndingResult.VillainDestroyedVictory)
        {
            if (IsGameOver(gameAction))
            {
                GameOverAction action = gameAction as GameOverAction;
                return action.ResultIsVictory && action.EndingResult == endingResult;
            }

            return false;
        }

        protected bool IsTarget(string cardIdentifier)
        {
            return GameController.FindCardController(cardIdentifier).Card.IsTarget;
        }

        protected bool DidSetHPThisGame(string cardSourceIdentifier, Func<SetHPJournalEntry, bool> additionalCriteria = null)
        {
            if (additionalCriteria == null)
            {
                additionalCriteria = delegate (SetHPJournalEntry e) { return true; };
            }

            // Searches the whole journal instead of this turn, and matches on the identifier of
            // the card that set the hit points.
            return Journal.QueryJournalEntries<SetHPJournalEntry>(delegate (SetHPJournalEntry e) { return e.CardSource.Identifier == cardSourceIdentifier && additionalCriteria(e); }).Count() > 0;
        }

        protected bool WasJustPlayed(GameAction gameAction, string identifier)
        {
            // True only for a PlayCardAction whose card has this identifier.
            return gameAction is PlayCardAction && ((PlayCardAction)gameAction).CardToPlay.Identifier == identifier;
        }

        protected bool WasJustMovedToTrashFromPlay(GameAction gameAction, string identifier)
        {
            if (gameAction is MoveCardAction)
            {
                MoveCardAction action = gameAction as MoveCardAction;
                // Requires all three conditions: a matching card, an origin in play and not under
                // a card, and a trash destination.
                if (action.CardToMove.Identifier == identifier && action.Origin.IsInPlayAndNotUnderCard && action.Destination.IsTrash)
                {
                    return true;
                }
            }
            return false;
        }

        protected bool HasVillainEverBeenDefeated(string characterIdentifier)
        {
            return GameController.HasVillainEverBeenDefeated(characterIdentifier);
        }

        protected IEnumerable<Card> FindCardsWhere(Func<Card, bool> cardCriteria)
        {
            return GameController.FindCardsWhere(cardCriteria);
        }

        protected int FindNumberOfCardsDestroyedThisGame(Func<DestroyCardJournalEntry, bool> entryCriteria)
        {
            // Counts matching destroy entries across the whole journal instead of this turn.
            return Journal.QueryJournalEntries<DestroyCardJournalEntry>(entryCriteria).Count();
        }

        protected bool IsIncapacitated(string turnTakerIdentifier)
        {
            TurnTakerController ttc = GameController.FindTurnTakerController(turnTakerIdentifier);
            // A turn taker that is not a hero always gives false.
            if(ttc.IsHero)
            {
                return ttc.ToHero().IsIncapacitatedOrOutOfGame;
            }
            return false;
        }

        protected bool GetBooleanFromView(string key)
        {
            return GameController.GetBooleanFromView(key);
        }

        protected bool IsOnlyNonIncapacitatedHero(string ttIdentifier, string characterIdentifier)
        {
            return GameController.IsOnlyNonIncapacitatedHero(ttIdentifier, characterIdentifier);
        }
        #endregion
    }
}
