/*
 * Keeps an ordered log of game events and answers queries over it. Each Record method builds one
 * typed entry and passes it to RecordEntry, which appends it only while Recording is true. The
 * constructor sets Recording to false, so nothing is logged until a caller switches it on. Queries
 * filter the log by entry type with an is test, then narrow it by round, active turn, card, or
 * position in the log. Entries stay in insertion order, so the last match is the most recent. The
 * filters are lazy LINQ: Game.Round and the active turn are read when a result is enumerated, not
 * when the query method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class Journal
    {
        /// <summary>
        /// Backing list in recording order. An entry's position here is what SinceCardWasPlayed
        /// uses to decide what happened later.
        /// </summary>
        private List<JournalEntry> _entries = new List<JournalEntry>();

        public Journal(Game game)
        {
            Game = game;
            // Starts off, so entries are built but dropped until Recording is set to true.
            Recording = false;
        }

        public IEnumerable<JournalEntry> Entries
        {
            get
            {
                // Yields the live list rather than a snapshot. If an entry is added while a caller
                // is still enumerating it, that enumeration throws.
                return _entries;
            }
        }

        public Game Game { get; private set; }
        public bool Recording { get; set; }

        public IEnumerable<T> AllJournalEntries<T>() where T : JournalEntry
        {
            // The is T test also matches subclasses of T, and the result keeps recording order.
            return Entries.Where(e => e is T).Cast<T>();
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntriesFromCardToCardSinceLastTurn(Card sourceCard, Card targetCard, TurnTaker turnTaker)
        {
            // Keeps entries with exactly this source and target, then applies SinceLastTurn to
            // limit them to the window after turnTaker's previous turn.
            return QueryJournalEntries<DealDamageJournalEntry>(e => e.SourceCard.Equals(sourceCard) && e.TargetCard.Equals(targetCard)).Where(SinceLastTurn<DealDamageJournalEntry>(turnTaker));
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntriesFromCardToCardThisTurn(Card sourceCard, Card targetCard)
        {
            var entries = QueryJournalEntries<DealDamageJournalEntry>(e => e.SourceCard.Equals(sourceCard) && e.TargetCard.Equals(targetCard));

            // This turn means the current round together with the active turn phase's turn taker.
            // The same test is repeated by every this-turn query below.
            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntriesThisRound()
        {
            var entries = AllJournalEntries<DealDamageJournalEntry>();

            // Filters on the round alone, so damage from every turn taker's turn in the current
            // round is kept.
            var selectedEntries = entries.Where(e => e.Round == Game.Round);

            return selectedEntries;
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntriesThisRoundSinceCardWasPlayed(Card card)
        {
            // Combines the round filter with SinceCardWasPlayed, leaving only damage from this
            // round that was logged after the card's latest play.
            return DealDamageEntriesThisRound().Where(SinceCardWasPlayed<DealDamageJournalEntry>(card));
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntriesThisTurnSinceCardWasPlayed(Card card)
        {
            // Same cut-off as the round version, but limited to the active turn.
            return DealDamageEntriesThisTurn().Where(SinceCardWasPlayed<DealDamageJournalEntry>(card));
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntriesThisTurn()
        {
            var entries = AllJournalEntries<DealDamageJournalEntry>();

            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntries()
        {
            return AllJournalEntries<DealDamageJournalEntry>();
        }

        public IEnumerable<DealDamageJournalEntry> DealDamageEntriesToTargetSinceLastTurn(Card targetCard, TurnTaker turnTaker)
        {
            return QueryJournalEntries<DealDamageJournalEntry>(e => e.TargetCard.Equals(targetCard)).Where(SinceLastTurn<DealDamageJournalEntry>(turnTaker));
        }

        public int? GetEntryIndex(JournalEntry entry)
        {
            // Contains and IndexOf both compare with Equals, and the first matching position is
            // returned. Null means the entry is not in this journal.
            if (_entries.Contains(entry))
            {
                return _entries.IndexOf(entry);
            }
            return null;
        }

        public DealDamageJournalEntry MostRecentDealDamageEntry(Func<DealDamageJournalEntry, bool> criteria)
        {
            IEnumerable<DealDamageJournalEntry> foundEntries = QueryJournalEntries<DealDamageJournalEntry>(criteria);
            // Because of log order the last match is the most recent. The result is null when
            // nothing matches.
            DealDamageJournalEntry entry = foundEntries.LastOrDefault();
            return entry;
        }

        public DestroyCardJournalEntry MostRecentDestroyCardEntry(Func<DestroyCardJournalEntry, bool> criteria)
        {
            IEnumerable<DestroyCardJournalEntry> foundEntries = QueryJournalEntries<DestroyCardJournalEntry>(criteria);
            return foundEntries.LastOrDefault();
        }

        public FlipCardJournalEntry MostRecentFlipCardEntry(Func<FlipCardJournalEntry, bool> criteria)
        {
            IEnumerable<FlipCardJournalEntry> foundEntries = QueryJournalEntries<FlipCardJournalEntry>(criteria);
            return foundEntries.LastOrDefault();
        }

        public bool DoesMostRecentDealDamageEntryMatchCriteria(Func<DealDamageJournalEntry, bool> criteria)
        {
            // Takes the latest damage entry of any kind and only then applies criteria, so a
            // matching entry further back does not count. If there are no damage entries, criteria
            // is called with null.
            return criteria(MostRecentDealDamageEntry((c) => true));
        }

        public IEnumerable<MoveCardJournalEntry> MoveCardEntriesThisTurn()
        {
            var entries = QueryJournalEntries<MoveCardJournalEntry>(e => true);

            // Uses the same round and turn-taker test as DealDamageEntriesThisTurn, applied to
            // move entries.
            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public IEnumerable<MoveCardJournalEntry> MoveCardEntries()
        {
            return QueryJournalEntries<MoveCardJournalEntry>(e => true);
        }

        public IEnumerable<MoveCardJournalEntry> DiscardCardEntries()
        {
            // A discard is a move entry whose WasDiscarded flag is set, whatever its locations.
            return MoveCardEntries().Where(e => e.WasDiscarded);
        }

        public IEnumerable<BulkMoveCardsJournalEntry> BulkMoveCardsEntriesThisTurn()
        {
            var entries = QueryJournalEntries<BulkMoveCardsJournalEntry>(e => true);

            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public IEnumerable<DestroyCardJournalEntry> DestroyCardEntriesThisTurn()
        {
            // Builds on DestroyCardEntries, so the type filter runs first and the this-turn test
            // runs after it.
            var entries = DestroyCardEntries().Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));
            return entries;
        }

        public IEnumerable<DestroyCardJournalEntry> DestroyCardEntriesThisRound()
        {
            var entries = DestroyCardEntries().Where(e => e.Round == Game.Round);
            return entries;
        }

        public IEnumerable<DestroyCardJournalEntry> DestroyCardEntries()
        {
            var entries = QueryJournalEntries<DestroyCardJournalEntry>(e => true);
            return entries;
        }

        public IEnumerable<MoveCardJournalEntry> MoveCardEntriesForHeroCardsDiscardedThisTurn()
        {
            // The OwnerTurnTaker null check comes first, so IsHero is never read on a location
            // without an owner. The card must also end in a location owned by the same hero and be
            // flagged as discarded.
            var entries = QueryJournalEntries<MoveCardJournalEntry>(e => e.FromLocation.OwnerTurnTaker != null && e.FromLocation.OwnerTurnTaker.IsHero && e.FromLocation.OwnerTurnTaker == e.ToLocation.OwnerTurnTaker && e.WasDiscarded);

            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public int NumberOfMinionCardsPlayedThisTurn()
        {
            var entries = PlayCardEntriesThisTurn();
            // Counts this turn's play entries whose card is a minion. The count is 0 when none
            // were played.
            return entries.Count(p => p.CardPlayed.IsMinion);
        }

        public IEnumerable<PlayCardJournalEntry> PlayCardEntries()
        {
            return AllJournalEntries<PlayCardJournalEntry>();
        }

        public IEnumerable<PlayCardJournalEntry> PlayCardEntriesThisTurn()
        {
            var entries = AllJournalEntries<PlayCardJournalEntry>();

            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }
    
        public IEnumerable<T> QueryJournalEntries<T>(Func<T, bool> criteria) where T : JournalEntry
    	{
    	    // Uses the same type test as AllJournalEntries. The criteria runs after the cast, so
    	    // it receives entries already typed as T.
    	    return _entries.Where(e => e is T).Cast<T>().Where(criteria);
    	}

        public void RecordChangeMaximumHP(Card targetCard, int amount, bool alsoSetHP)
        {
            // Each Record method only builds its entry; whether the entry is kept is decided by
            // RecordEntry.
            ChangeMaximumHPJournalEntry journalEntry = new ChangeMaximumHPJournalEntry(this, targetCard, amount, alsoSetHP);
            RecordEntry(journalEntry);
        }

        public void RecordDealDamage(Card sourceCard, Card targetCard, int amount, DamageType damageType, Card cardThatCausedDamageToOccur, int numberOfTimesRedirected)
        {
            DealDamageJournalEntry journalEntry = new DealDamageJournalEntry(this, sourceCard, targetCard, amount, damageType, cardThatCausedDamageToOccur, numberOfTimesRedirected);
            RecordEntry(journalEntry);
        }

        public void RecordDrawCard(HeroTurnTaker hero, Card card)
        {
            DrawCardJournalEntry journalEntry = new DrawCardJournalEntry(this, hero, card);
            RecordEntry(journalEntry);
        }

        public void RecordFlipCard(Card card, Card cardSource)
        {
            FlipCardJournalEntry journalEntry = new FlipCardJournalEntry(this, card, cardSource);
            RecordEntry(journalEntry);
        }

        public void RecordGainHP(Card sourceCard, Card targetCard, int amount)
        {
            GainHPJournalEntry journalEntry = new GainHPJournalEntry(this, sourceCard, targetCard, amount);
            RecordEntry(journalEntry);
        }

        public void RecordSetHP(Card targetCard, int amount, Card cardSource)
        {
            SetHPJournalEntry journalEntry = new SetHPJournalEntry(this, targetCard, amount, cardSource);
            RecordEntry(journalEntry);
        }

        public void RecordGameState()
        {
            // The entry copies the game in its own constructor, before RecordEntry checks
            // Recording. That copy is made even when the entry is then dropped.
            GameStateJournalEntry entry = new GameStateJournalEntry(this);
            RecordEntry(entry);
        }

        public void RecordMoveCard(Card cardSource, Card card, Location fromLocation, Location toLocation, bool toBottom, TurnTaker responsibleTurnTaker)
        {
            MoveCardJournalEntry journalEntry = new MoveCardJournalEntry(this, cardSource, card, fromLocation, toLocation, toBottom, responsibleTurnTaker);
            RecordEntry(journalEntry);
        }

        public void RecordDestroyCard(Card cardSource, Card card, Location originalLocation, Location postDestroyLocation)
        {
            DestroyCardJournalEntry journalEntry = new DestroyCardJournalEntry(this, cardSource, card, originalLocation, postDestroyLocation);
            RecordEntry(journalEntry);
        }

        public void RecordPlayCard(Card card, TurnTaker responsibleTurnTaker)
        {
            PlayCardJournalEntry journalEntry = new PlayCardJournalEntry(this, card, responsibleTurnTaker);
            RecordEntry(journalEntry);
        }

        public void RecordUseIncapacitatedAbility(Card cardWithAbility, int abilityIndex)
        {
            UseIncapacitatedAbilityJournalEntry journalEntry = new UseIncapacitatedAbilityJournalEntry(this, cardWithAbility, abilityIndex);
            RecordEntry(journalEntry);
        }

        public void RecordUsePower(Card cardWithPower, int powerIndex, int numberOfUses, Card cardSource, HeroTurnTaker powerUser)
        {
            UsePowerJournalEntry journalEntry = new UsePowerJournalEntry(this, cardWithPower, powerIndex, numberOfUses, cardSource, powerUser);
            RecordEntry(journalEntry);
        }

        public void RecordActivateAbility(Card cardWithAbility, string abilityKey, int abilityIndex, Card cardSource)
        {
            ActivateAbilityJournalEntry journalEntry = new ActivateAbilityJournalEntry(this, cardWithAbility, abilityKey, abilityIndex, cardSource);
            RecordEntry(journalEntry);
        }

        public void RecordCardProperties(Card card, string key, bool? boolValue = null)
        {
            CardPropertiesJournalEntry journalEntry = new CardPropertiesJournalEntry(this, card, key, boolValue);
            RecordEntry(journalEntry);
        }

        /// <summary>
        /// Uses the latest entry recorded for this card and key. Returns null when there is none,
        /// or when that entry was recorded with no value.
        /// </summary>
        public bool? GetCardPropertiesBoolean(Card card, string key)
        {
            var entry = AllJournalEntries<CardPropertiesJournalEntry>().Where(c => c.Card == card && c.Key==key).LastOrDefault();
            if (entry != null)
            {
                return entry.BoolValue;
            }
            else return null;
        }

        public IEnumerable<UsePowerJournalEntry> UsePowerEntriesThisTurn()
        {
            var entries = AllJournalEntries<UsePowerJournalEntry>();

            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public IEnumerable<CardPropertiesJournalEntry> CardPropertiesEntriesThisTurn(Card card)
        {
            // Matches the card with == here, while the damage queries above compare cards with
            // Equals.
            var entries = AllJournalEntries<CardPropertiesJournalEntry>().Where(c => c.Card == card);

            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public IEnumerable<CardPropertiesJournalEntry> CardPropertiesEntriesThisTurn(Func<CardPropertiesJournalEntry, bool> cardPropertiesCriteria)
        {
            // The caller supplies any property test, such as a key check, and the this-turn filter
            // runs after it.
            var entries = AllJournalEntries<CardPropertiesJournalEntry>().Where(cardPropertiesCriteria);

            var selectedEntries = entries.Where(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker));

            return selectedEntries;
        }

        public IEnumerable<CardPropertiesJournalEntry> CardPropertiesEntriesThisRound(Func<CardPropertiesJournalEntry, bool> cardPropertiesCriteria)
        {
            var entries = AllJournalEntries<CardPropertiesJournalEntry>().Where(cardPropertiesCriteria);

            // Filters on the round alone, so property entries from every turn in the current round
            // pass.
            var selectedEntries = entries.Where(e => e.Round == Game.Round);

            return selectedEntries;
        }

        public bool WasCardFlippedThisGame(Card card)
        {
            var flipEntries = AllJournalEntries<FlipCardJournalEntry>();
            // True for any flip of this card since recording started, whichever card caused it.
            return flipEntries.Any(e => e.Card == card);
        }

        public bool WasCardFlippedThisTurn(Card card)
        {
            var flipEntries = AllJournalEntries<FlipCardJournalEntry>();
            return flipEntries.Any(e => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker) && e.Card == card);
        }

        public IEnumerable<GainHPJournalEntry> GainHPEntries()
        {
            return AllJournalEntries<GainHPJournalEntry>();
        }

        private void RecordEntry(JournalEntry entry)
        {
            // Entries built while Recording is false are discarded, so queries only see events
            // from the recorded stretch.
            if (Recording)
            {
                _entries.Add(entry);
            }
        }

        public Func<T, bool> SinceLastTurn<T>(TurnTaker turnTaker) where T : JournalEntry
        {
            // Index of the turn taker whose previous turn bounds the window. It must be present in
            // Game.TurnTakers, because .Value is read at once.
            int turnTakerIndex = Game.TurnTakers.IndexOf(turnTaker).Value;
            return (T e) =>
            {
                // An entry made during setup has no turn phase; it comes before every turn.
                int entryTurnTakerIndex = e.TurnPhase != null ? Game.TurnTakers.IndexOf(e.TurnPhase.TurnTaker).Value : -1;
                // Read again on every call, so a stored predicate follows the game as turns
                // advance.
                int gameTurnTakerIndex = Game.TurnTakers.IndexOf(Game.ActiveTurnPhase.TurnTaker).Value;
                int entryRound = e.Round;
                int gameRound = Game.Round;
                // Example with four turn takers at indexes 0 to 3 and turnTaker at 1. If the
                // active turn taker is 3 in round 5, only round 5 entries from turns 2 and 3 pass.
                if (gameTurnTakerIndex > turnTakerIndex)
                {
                    return entryRound == gameRound && entryTurnTakerIndex > turnTakerIndex;
                }
                else
                {
                    // Here turnTaker's previous turn fell in the last round. With active index 0
                    // in round 5, round 4 entries from turns 2 and 3 pass. Round 5 entries from
                    // turns 0 and 1 pass too, as do setup entries marked -1. When turnTaker is
                    // itself active, entries from its current turn are included.
                    return entryRound == gameRound - 1 && entryTurnTakerIndex > turnTakerIndex || entryRound == gameRound && !(entryTurnTakerIndex > turnTakerIndex);
                }
            };
        }

        public Func<T, bool> SinceCardWasPlayed<T>(Card card) where T : JournalEntry
        {
            // Found once, when the predicate is built. A later play of the same card does not move
            // this predicate's cut-off.
            var playEntries = QueryJournalEntries<PlayCardJournalEntry>(e => e.CardPlayed == card);
            PlayCardJournalEntry lastPlayEntry = playEntries.LastOrDefault();
            // With no play entry, or when the played card has no owner, the returned predicate
            // rejects every entry.
            if (lastPlayEntry != null && lastPlayEntry.CardPlayed.Owner != null)
            {
                return (T e) =>
                {
                    // An entry passes only if both it and the play entry are in the log and it
                    // comes strictly after the play. The play entry itself fails.
                    return GetEntryIndex(e) != null && GetEntryIndex(lastPlayEntry) != null && GetEntryIndex(e).Value > GetEntryIndex(lastPlayEntry).Value;
                };
            }
            return (T e) => false;
        }

        public Func<T, bool> ThisRound<T>() where T : JournalEntry
        {
            // Predicate that reads Game.Round each time it is called, not when it is built.
            return (T e) => e.Round == Game.Round;
        }

        public Func<T, bool> ThisTurn<T>() where T : JournalEntry
        {
            // Same this-turn test as the query methods above, packaged so callers can pass it to
            // Where.
            return (T e) => e.Round == Game.Round && e.TurnPhase.TurnTaker.Equals(Game.ActiveTurnPhase.TurnTaker);
        }
    }
}
