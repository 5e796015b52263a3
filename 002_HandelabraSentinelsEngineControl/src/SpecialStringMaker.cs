using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class SpecialStringMaker
    {
        private CardController _cardController;
        private List<SpecialString> _specialStrings;

        private Journal Journal => _cardController.GameController.Game.Journal; 

        #region Setup

        public SpecialStringMaker(CardController cardController)
        {
            _cardController = cardController;
            _specialStrings = new List<SpecialString>();
        }

        /// <summary>
        /// Adds a SpecialString to the list of SpecialStrings managed by this SpecialStringMaker.
        /// </summary>
        /// <param name="output">The function that produces the String of the special string to be shown.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <param name="relatedCards">A function to get the cards related to this special string.</param>
        /// <returns></returns>
        private SpecialString AddSpecialString(Func<string> output, Func<bool> showInEffectsList, Func<IEnumerable<Card>> relatedCards = null)
        {
            // A null output yields no SpecialString and adds nothing, so callers that use the
            // returned value must handle null.
            if (output != null)
            {
                // Each string is bound to this card controller as its card source.
                SpecialString ss = new SpecialString(output, new CardSource(_cardController), showInEffectsList, relatedCards);
                _specialStrings.Add(ss);
                return ss;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the list of special strings this SpecialStringMaker has managed.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SpecialString> GetSpecialStrings()
        {
            if(this._cardController != null)
            {
                // A hero character card whose owner is incapacitated or out of the game shows no
                // special strings at all, whatever their conditions say.
                if(this._cardController.Card.IsCharacter && this._cardController.Card.IsHero && this._cardController.Card.Owner.ToHero().IsIncapacitatedOrOutOfGame)
                {
                    return new List<SpecialString>();
                }
            }
            // Conditions are evaluated each time this is called, so visibility follows the current
            // game state rather than the state when the string was added.
            return _specialStrings.Where((SpecialString ss) => ss.Condition());
        }

        #endregion

        #region Helper Functions        

        /// <summary>
        /// Creates a special string of the format:
        /// "There is/are/are no cardDescriptions."
        /// </summary>
        /// <param name="cardCriteria">The card criteria to check.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowNumberOfCards(LinqCardCriteria cardCriteria, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString =
                () =>
                {
                    // The count is taken each time the string is built, so it follows the current
                    // game state.
                    var numCards = _cardController.GameController.FindCardsWhere(c => cardCriteria.Criteria(c)).Count();
                    return "There " + numCards.ToString_IsOrAre() + " " + numCards.ToString_NumberOrNo() + " " + cardCriteria.GetDescription(numCards) + ".";
                };
            return AddSpecialString(specialString, showInEffectsList, null);
        }
        
        private string StringForNumberOfCardsAtLocation(Location location, LinqCardCriteria cardCriteria, bool capitalize)
        {
            int numCards = _cardController.GameController.FindCardsWhere(c => c.Location == location && cardCriteria.Criteria(c)).Count();
            // With no description from the criteria, the word falls back to "cards", and to "card"
            // for a count of exactly one, e.g. "Trash has 1 card".
            string description = cardCriteria.GetDescription(numCards) ?? "cards";
            if (numCards == 1 && description == "cards")
                description = "card";
            // Only the first location in a list is capitalized, since it starts the sentence.
            string locationName = capitalize ? location.GetFriendlyName().Capitalize() : location.GetFriendlyName();
            
            return (locationName + " has " + numCards.ToString_NumberOrNo() + " " + description).TrimExtraSpaces();
        }

        private string StringForListOfCards(LinqCardCriteria cardCriteria, string where = null)
        {
            var cards = _cardController.GameController.FindCardsWhere(c => cardCriteria.Criteria(c));
            var count = cards.Count();

            // The leading space is added only when a where clause is given, so a missing clause
            // adds nothing to the sentence.
            if (where != null)
                where = " " + where;

            // When nothing matches, the count is taken again over cards in play only, so the
            // result here is always zero and the line reads as "There are no ...".
            if (count == 0)
            {
                var total = _cardController.GameController.FindCardsWhere(c => c.IsInPlay && cardCriteria.Criteria(c)).Count();
                return "There " + total.ToString_NumberOfCards(cardCriteria.GetDescription(true, false)) + where + ".";
            }
            return cardCriteria.GetDescription(true).Capitalize() + where + ": " + cards.Select(c => c.Title).ToCommaList(true) + ".";
        }

        private string StringForLocationOfCard(Card card)
        {
            return card.Title + " is in " + card.Location.GetFriendlyName();
        }

        private string StringForCardsAtLocation(IEnumerable<Card> cards, Location location)
        {
            var locationName = location.GetFriendlyName();
            // The play area is written as "play" so the text reads "X is in play".
            if (location.Name == LocationName.PlayArea)
                locationName = "play";

            // Verb agreement follows the number of cards: "A is in play", "A, B are in play".
            return cards.Select(c => c.Title).ToCommaList() + " " + cards.Count().ToString_IsOrAre() + " in " + locationName;
        }

        #endregion

        #region Special String Factories

        /// <summary>
        /// Generates a SpecialString from a function string.
        /// </summary>
        /// <returns></returns>
        public SpecialString ShowSpecialString(Func<string> specialString, Func<bool> showInEffectsList = null, Func<IEnumerable<Card>> relatedCards = null)
        {
            return AddSpecialString(specialString, showInEffectsList, relatedCards);
        }

        /// <summary>
        /// Shows a different special string depending on whether a condition is true.
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="ifTrueString"></param>
        /// <param name="ifFalseString"></param>
        /// <param name="showInEffectsList"></param>
        /// <returns></returns>
        public SpecialString ShowIfElseSpecialString(Func<bool> condition, Func<string> ifTrueString, Func<string> ifFalseString, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString = () =>
            {
                // The condition is checked when the string is built, not when it is registered.
                if (condition())
                {
                    return ifTrueString();
                }
                else
                {
                    return ifFalseString();
                }
            };
            var ss = AddSpecialString(specialString, showInEffectsList);
            return ss;
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "There is/are/are no cardDescriptions."
        /// </summary>
        /// <param name="cardCriteria">The card criteria to check.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <param name="owners">The turn takers named in the special string.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowNumberOfCardsInPlay(LinqCardCriteria cardCriteria, Func<bool> showInEffectsList = null, IEnumerable<TurnTaker> owners = null)
        {
            Func<string> specialString = null;
            // Without owners the line starts "There"; with one owner it uses "has"; with several
            // owners it uses "have" with the names comma-joined. In all three cases the count
            // covers every matching card in play, not only the owners' cards.
            if (owners == null)
            {
                specialString = () =>
                        {
                            var count = _cardController.GameController.FindCardsWhere(c => c.IsInPlay && cardCriteria.Criteria(c)).Count();
                            return "There " + count.ToString_NumberOfCards(cardCriteria.GetDescription(true, false)) + " in play.";
                        };
            } 
            else if(owners.Count() == 1)
            {
                specialString = () =>
                {
                    var count = _cardController.GameController.FindCardsWhere(c => c.IsInPlay && cardCriteria.Criteria(c)).Count();
                    // With one owner the description is made to agree with the count, unlike the
                    // many-owner form, which always uses the plural.
                    return owners.FirstOrDefault().Name + " has " + count.ToString_NumberOrNo() + " " + cardCriteria.GetDescription(count) + " in play.";
                };
            }
            else
            {
                specialString = () =>
                {
                    var count = _cardController.GameController.FindCardsWhere(c => c.IsInPlay && cardCriteria.Criteria(c)).Count();
                    return owners.Select((turnTaker) => turnTaker.Name).ToCommaList() + " have " + count.ToString_NumberOrNo() + " " + cardCriteria.GetDescription(true) + " in play.";
                };
            }

            return AddSpecialString(specialString, showInEffectsList, null);
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "location has 1 card/x cards."
        /// </summary>
        /// <param name="location">The location to check.</param>
        /// <param name="cardCriteria">A card criteria to restrict the cards found.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowNumberOfCardsAtLocation(Location location, LinqCardCriteria cardCriteria = null, Func<bool> showInEffectsList = null)
        {
            if (cardCriteria == null)
            {
                // With no criteria given, every card at the location is counted.
                cardCriteria = new LinqCardCriteria((c) => true);
            }

            Func<string> specialString = () =>
            {
                return StringForNumberOfCardsAtLocation(location, cardCriteria, true) + ".";
            };
            return AddSpecialString(specialString, showInEffectsList, null);
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "location has 1 card/x cards."
        /// </summary>
        /// <param name="locations">The locations to check.</param>
        /// <param name="cardCriteria">A card criteria to restrict the cards found.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowNumberOfCardsAtLocations(Func<IEnumerable<Location>> locations, LinqCardCriteria cardCriteria = null, Func<bool> showInEffectsList = null)
        {
            if (cardCriteria == null)
            {
                cardCriteria = new LinqCardCriteria(c => true);
            }

            Func<string> specialString = () =>
            {
                List<string> locationsString = new List<string>();
                // Only the first location starts capitalized, because it begins the sentence.
                var capitalize = true;
                foreach(var location in locations())
                {
                    locationsString.Add(StringForNumberOfCardsAtLocation(location, cardCriteria, capitalize));
                    capitalize = false;
                }
                return locationsString.ToCommaList() + ".";
            };
            return AddSpecialString(specialString, showInEffectsList, null);
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "cards: card 1, card 2, card 3."
        /// </summary>
        /// <param name="cardCriteria">The card criteria to check.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowListOfCards(LinqCardCriteria cardCriteria, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString = () => StringForListOfCards(cardCriteria);
            return AddSpecialString(specialString, showInEffectsList, null);
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "cards: card 1, card 2, card 3 in play."
        /// </summary>
        /// <param name="cardCriteria">The card criteria to check.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowListOfCardsInPlay(LinqCardCriteria cardCriteria, Func<bool> showInEffectsList = null)
        {
            // The in-play filter is added on top of the caller's criteria, keeping its
            // description.
            Func<string> specialString = () => StringForListOfCards(new LinqCardCriteria(c => c.IsInPlay && cardCriteria.Criteria(c), cardCriteria.Description, true), "in play");
            return AddSpecialString(specialString, showInEffectsList, null);
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "PI: medic next to PI, top benefit line next to PI, healing infusion next to PI, defibrillator next to PI."
        /// </summary>
        /// <param name="cardCriteria">The card criteria to check.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowListOfCardsNextToCard(Card cardWithCardsNextToIt, LinqCardCriteria cardCriteria = null, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString = () =>
            {
                if (cardCriteria == null)
                {
                    // The criteria is assigned back into the captured parameter, so this default
                    // is built on the first evaluation and reused on every later one.
                    cardCriteria = new LinqCardCriteria(c => true, string.Empty, true, false);
                }

                return StringForListOfCards(
                    new LinqCardCriteria(c => c.Location == cardWithCardsNextToIt.NextToLocation && cardCriteria.Criteria(c), cardCriteria.Description, cardCriteria.UseCardsSuffix, false),
                    "next to " + cardWithCardsNextToIt.Title);
            };
            var ss = AddSpecialString(specialString, showInEffectsList, null);
            // Replaces whatever Condition the SpecialString constructor set, so this string only
            // shows while the card with cards next to it is in play and not under another card.
            ss.Condition = () => cardWithCardsNextToIt.IsInPlayAndNotUnderCard;
            return ss;
        }

        public SpecialString ShowNumberOfCardsUnderCard(Card cardThatHasCardsUnderIt, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString = () =>
            {
                return "There " + cardThatHasCardsUnderIt.UnderLocation.Cards.Count().ToString_NumberOfCards() + " under " + cardThatHasCardsUnderIt.Title + ".";
            };
            var ss = AddSpecialString(specialString, showInEffectsList, null);
            // AddSpecialString never returns null here because the output delegate is always set,
            // but the check keeps the Condition assignment safe.
            if (ss != null)
            {
                // Replaces whatever Condition the SpecialString constructor set, so the count
                // shows only while the card is in play and not under another card.
                ss.Condition = () => cardThatHasCardsUnderIt.IsInPlayAndNotUnderCard;
            }
            return ss;
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "title has/has not been dealt totalDamageTaken sourceCardDescription damageTypeCriteria damage thisRoundOrTurn
        /// sinceLastTurnOrCardPlayed ."
        /// </summary>
        /// <param name="targetThatTookDamage"></param>
        /// <param name="sourceCriteria"></param>
        /// <param name="damageTypeCriteria"></param>
        /// <param name="showTotalAmountOfDamageTaken">If this is true, then "has been dealt 3 psychic damage." 
        /// Otherwise "has been dealt psychic damage."</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <param name="sinceLastTurn">Only show damage since the last turn of the given turn taker.</param>
        /// <param name="sinceCardEnteredPlay">Only show damage since the given card entered play.</param>
        /// <param name="thisRound">Only show damage since the start of the round.</param>
        /// <param name="thisTurn">Only show damage since the start of the turn.</param>
        /// <param name="showDamageDealers">Show what cards dealt the damage in a 'by card names' clause.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowDamageTaken(Card targetThatTookDamage, LinqCardCriteria sourceCriteria = null, LinqDamageTypeCriteria damageTypeCriteria = null, bool showTotalAmountOfDamageTaken = true,
            Func<bool> showInEffectsList = null, TurnTaker sinceLastTurn = null, Card sinceCardEnteredPlay = null, bool thisRound = false, bool thisTurn = false, bool showDamageDealers = false)
        {
            Func<string> specialString = () =>
            {
                string s = null;
                // The entries are only filtered here; the full journal is read again each time the
                // string is built, so the numbers stay current.
                var journalEntries = Journal.DealDamageEntries().Where((DealDamageJournalEntry e) => e.TargetCard == targetThatTookDamage);

                if (sourceCriteria != null)
                {
                    journalEntries = journalEntries.Where(e => sourceCriteria.Criteria(e.SourceCard));
                }
                if (sinceLastTurn != null)
                {
                    journalEntries = journalEntries.Where(Journal.SinceLastTurn<DealDamageJournalEntry>(sinceLastTurn));
                }
                if (damageTypeCriteria != null)
                {
                    journalEntries = journalEntries.Where(e => damageTypeCriteria.Criteria(e.DamageType));
                }
                if (thisRound)
                {
                    journalEntries = journalEntries.Where(Journal.ThisRound<DealDamageJournalEntry>());
                }
                if (thisTurn)
                {
                    journalEntries = journalEntries.Where(Journal.ThisTurn<DealDamageJournalEntry>());
                }
                if (sinceCardEnteredPlay != null)
                {
                    journalEntries = journalEntries.Where(Journal.SinceCardWasPlayed<DealDamageJournalEntry>(sinceCardEnteredPlay));
                }
                // Sum of Amount over the filtered entries; with the total shown and 4 and 2 damage
                // logged, this gives "6 ".
                string totalDamageTakenMessage = showTotalAmountOfDamageTaken ? journalEntries.Sum(e => e.Amount).ToString_NumberOrNo() + " " : string.Empty;
                // Without a total, "not " is added only when no entry matched, giving "has not
                // been dealt damage".
                string hasBeenDealt = !showTotalAmountOfDamageTaken && journalEntries.Count() == 0 ? "not " : string.Empty;
                string damage = "damage";
                if (damageTypeCriteria != null)
                {
                    damage = damageTypeCriteria.Description + " damage";
                }
                string showCardsThatDealtDamage = string.Empty;
                if (showDamageDealers)
                {
                    // With no entries, the source description is named instead of card titles so
                    // the "by" clause still says which dealers were checked.
                    if (journalEntries.Count() == 0 && sourceCriteria != null)
                    {
                        showCardsThatDealtDamage = " by " + sourceCriteria.GetDescription() + " ";
                    }
                    else if (journalEntries.Count() > 0)
                    {
                        // Titles are de-duplicated, so a card that dealt damage several times is
                        // named once.
                        showCardsThatDealtDamage = " by " + journalEntries.Select((DealDamageJournalEntry e) => e.SourceCard.Title).Distinct().ToCommaList() + " ";
                    }
                }

                string thisRnd = string.Empty;
                if (thisRound)
                {
                    thisRnd = " this round";
                }
                // If both flags are set, "this turn" wins because it is assigned last.
                if (thisTurn)
                {
                    thisRnd = " this turn";
                }
                string lastTurn = string.Empty;
                if (sinceLastTurn != null)
                {
                    // When the turn taker is the target's own owner, the wording is "their last
                    // turn" instead of naming them.
                    if (sinceLastTurn == targetThatTookDamage.Owner)
                    {
                        lastTurn = " since their last turn";
                    }
                    else
                    {
                        lastTurn = " since " + sinceLastTurn.Name + "'s last turn";
                    }
                }
                // A tracked card overrides the last-turn wording, though both filters still
                // applied to the entries.
                if (sinceCardEnteredPlay != null)
                {
                    lastTurn = " since " + sinceCardEnteredPlay.Title + " entered play";
                }
                // TrimExtraSpaces removes the doubled spaces left by the empty optional parts and
                // the padded "by" clause.
                s = (targetThatTookDamage.Title + " has " + hasBeenDealt + "been dealt " + totalDamageTakenMessage + damage + showCardsThatDealtDamage + thisRnd + lastTurn + ".").TrimExtraSpaces();
                return s;
            };
            return AddSpecialString(specialString, showInEffectsList, null);
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "sourceCardDescription have/has dealt targetCardDescription totalDamageDealt damageTypeCriteria damage
        /// thisRoundOrTurn sinceCardEnteredPlay."
        /// </summary>
        /// <param name="sourceCriteria"></param>
        /// <param name="targetCriteria"></param>
        /// <param name="damageTypeCriteria"></param>
        /// <param name="showTotalAmountOfDamageDealt">If this is true, then "has been dealt 3 psychic damage." 
        /// Otherwise "has been dealt psychic damage."</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        /// <param name="sinceLastTurn">Only show damage since the last turn of the given turn taker.</param>
        /// <param name="thisRound">Only show damage since the start of the round.</param>
        /// <param name="thisTurn">Only show damage since the start of the turn.</param>
        /// <param name="sinceCardEnteredPlay">Only show damage since the given card entered play.</param>
        /// <param name="relatedCards">The source and target cards involved in this damage.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowDamageDealt(LinqCardCriteria sourceCriteria, LinqCardCriteria targetCriteria = null, LinqDamageTypeCriteria damageTypeCriteria = null, bool showTotalAmountOfDamageDealt = true, Func<bool> showInEffectsList = null, 
            TurnTaker sinceLastTurn = null, bool thisRound = false, bool thisTurn = false, 
            Card sinceCardEnteredPlay = null, bool showDamageType = false, Func<IEnumerable<Card>> relatedCards = null)
        {
            Func<string> specialString = () =>
            {
                string s = null;
                var journalEntries = Journal.DealDamageEntries();
                if (sourceCriteria != null)
                {
                    journalEntries = journalEntries.Where(e => sourceCriteria.Criteria(e.SourceCard));
                }
                if (targetCriteria != null)
                {
                    journalEntries = journalEntries.Where(e => targetCriteria.Criteria(e.TargetCard));
                }
                if (sinceLastTurn != null)
                {
                    journalEntries = journalEntries.Where(Journal.SinceLastTurn<DealDamageJournalEntry>(sinceLastTurn));
                }
                if (damageTypeCriteria != null)
                {
                    journalEntries = journalEntries.Where(e => damageTypeCriteria.Criteria(e.DamageType));
                }
                if (thisTurn)
                {
                    journalEntries = journalEntries.Where(Journal.ThisTurn<DealDamageJournalEntry>());
                }
                if (thisRound)
                {
                    journalEntries = journalEntries.Where(Journal.ThisRound<DealDamageJournalEntry>());
                }
                if (sinceCardEnteredPlay != null)
                {
                    journalEntries = journalEntries.Where(Journal.SinceCardWasPlayed<DealDamageJournalEntry>(sinceCardEnteredPlay));
                }
                string totalDamageDealtMessage = string.Empty;
                if (showTotalAmountOfDamageDealt)
                {
                    totalDamageDealtMessage = journalEntries.Sum(e => e.Amount).ToString_NumberOrNo() + " ";
                }
                else
                {
                    // Without a total, a sum of zero still reads "no damage", so the line never
                    // claims damage that was not dealt.
                    totalDamageDealtMessage = journalEntries.Sum(e => e.Amount) == 0 ? "no " : string.Empty;
                }

                string hasOrHaveString = "have ";
                // Counts the cards matching the source criteria across the game, not the journal
                // entries, to pick "has" or "have"; this assumes sourceCriteria is not null, even
                // though the filter above allows null.
                if (_cardController.GameController.FindCardsWhere(sourceCriteria.Criteria, true).Count() == 1)
                {
                    hasOrHaveString = "has ";
                }

                string damage = "damage";
                if (damageTypeCriteria != null)
                {
                    damage = damageTypeCriteria.Description + " damage";
                }

                // When neither thisTurn nor thisRound is set, the text still ends in "this round",
                // even though the entries above were not limited to the round.
                string thisRnd = string.Empty;
                if(thisTurn)
                {
                    thisRnd = " this turn";
                }
                else
                {
                    thisRnd = " this round";
                }
                string targetDescription = targetCriteria != null ? targetCriteria.GetDescription() : string.Empty;
                string lastTurn = string.Empty;
                if (sinceCardEnteredPlay != null)
                {
                    lastTurn = " since " + sinceCardEnteredPlay.Title + " entered play";
                }

                s = (sourceCriteria.GetDescription().Capitalize() +
                    " " + hasOrHaveString + "dealt " + 
                    targetDescription + " " + 
                    totalDamageDealtMessage + 
                    damage + thisRnd + 
                    lastTurn + ".")
                    .TrimExtraSpaces();
                return s;
            };
            var ss = AddSpecialString(specialString, showInEffectsList, relatedCards);
            // Only when a card is tracked does the string hide itself once that card leaves play
            // or goes under another card.
            if (sinceCardEnteredPlay != null)
            {
                // Replaces whatever Condition the SpecialString constructor set.
                ss.Condition = () => sinceCardEnteredPlay.IsInPlayAndNotUnderCard;
            }
            return ss;
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "cardThatIsNextToOtherCard is next to cardThatCardIsNextTo."
        /// </summary>
        /// <param name="cardThatIsNextToOtherCard">The card thats next to another card.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        public SpecialString ShowCardThisCardIsNextTo(Card cardThatIsNextToOtherCard, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString = () =>
            {
                if (cardThatIsNextToOtherCard.Location.OwnerCard != null)
                {
                    return cardThatIsNextToOtherCard.Title + " is next to " + cardThatIsNextToOtherCard.Location.OwnerCard.Title + ".";
                }
                return null;
            };
            var ss = AddSpecialString(specialString, showInEffectsList, null);
            // The string shows only while the card's location is next to a card; the null return
            // covers an owner card that is missing anyway.
            ss.Condition = () => cardThatIsNextToOtherCard.Location.IsNextToCard;
            return ss;
        }

        /// <summary>
        /// Creates a special string of the format:
        /// "cardThatIsUnderOtherCard is under cardThatCardIsUnder."
        /// </summary>
        /// <param name="cardThatIsUnderOtherCard">The card thats under another card.</param>
        /// <param name="showInEffectsList">A function to only show this special string in some cases instead of always.</param>
        public SpecialString ShowCardThisCardIsUnder(Card cardThatIsUnderOtherCard, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString = () =>
            {
                if (cardThatIsUnderOtherCard.Location.OwnerCard != null)
                {
                    return cardThatIsUnderOtherCard.Title + " is under " + cardThatIsUnderOtherCard.Location.OwnerCard.Title + ".";
                }
                return null;
            };
            var ss = AddSpecialString(specialString, showInEffectsList, null);
            // The string shows only while the card's location is under a card.
            ss.Condition = () => cardThatIsUnderOtherCard.Location.IsUnderCard;
            return ss;
        }

        /// <summary>
        /// Indicates whether the specific card is in play not under a card (if so, then regular search would have found and not allowed duplicate).
        /// </summary>
        /// <param name="card"></param>
        /// <param name="showInEffectsList"></param>
        /// <returns></returns>
        public SpecialString ShowIfSpecificCardIsInPlay(Func<Card> card, Func<bool> showInEffectsList = null)
        {
            Func<string> specialString = () => {
                // A card that is in play but under another card is reported as not in play.
                var s = card().IsInPlayAndNotUnderCard ? string.Empty : "not ";
                return card().Title + " is " + s + "in play.";
            };
            return AddSpecialString(specialString, showInEffectsList, null);
        }

        /// <summary>
        /// Indicates whether the specific card is in play not under a card (if so, then regular search would have found and not allowed duplicate).
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="showInEffectsList"></param>
        /// <returns></returns>
        public SpecialString ShowIfSpecificCardIsInPlay(string identifier, Func<bool> showInEffectsList = null)
        {
            // The card is looked up again on every evaluation, and FirstOrDefault gives the first
            // card with this identifier when there are several.
            Func<Card> card = () => _cardController.GameController.FindCardsWhere(c => c.Identifier == identifier).FirstOrDefault();
            return ShowIfSpecificCardIsInPlay(card, showInEffectsList);
        }

        /// <summary>
        /// Creates a special string for the locations of card.
        /// 
        /// </summary>
        /// <param name="cardCriteria"></param>
        /// <param name="locations"></param>
        /// <param name="reverseOrder">Outputs the reversed order of the cards (useful for deck).</param>
        /// <param name="showInEffectsList"></param>
        /// <param name="relatedCards">Cards related to this special string.</param>
        /// <returns>The SpecialString that was created.</returns>
        public SpecialString ShowLocationOfCards(LinqCardCriteria cardCriteria, Func<IEnumerable<Location>> locations = null, bool reverseOrder = false, Func<bool> showInEffectsList = null, Func<IEnumerable<Card>> relatedCards = null)
        {
            Func<string> specialString =
                () =>
                {
                    List<string> locationsString = new List<string>();
                    var cards = _cardController.GameController.FindCardsWhere(cardCriteria.Criteria);
                    if(locations == null)
                    {
                        foreach(var card in cards)
                        { 
                            locationsString.Add(StringForLocationOfCard(card));
                        }
                    }
                    else
                    {
                        foreach (var location in locations())
                        {
                            var cardsAtLocation = cards.Where(c => c.Location == location);
                            if (location.Name == LocationName.PlayArea)
                            {
                                // For the play area the location filter is replaced by an in-play
                                // check, which also picks up matching cards whose Location is not
                                // the play area itself.
                                cardsAtLocation = cards.Where(c => c.IsInPlayAndNotUnderCard);
                            }
                            if (reverseOrder)
                            {
                                // Reversing a deck location lists its cards in the opposite of
                                // their stored order.
                                cardsAtLocation = cardsAtLocation.Reverse();
                            }
                            // Locations with no matching cards are left out of the output rather
                            // than shown as empty.
                            if (cardsAtLocation.Count() > 0)
                            {
                                locationsString.Add(StringForCardsAtLocation(cardsAtLocation, location));
                            }
                        }
                    }
                    // When no location has matching cards the result is just ".", because the list
                    // is empty.
                    return locationsString.ToCommaList() + ".";
                };
            return AddSpecialString(specialString, showInEffectsList, relatedCards);
        }

        /// <summary>
        /// The identifier of this card cannot exist in play as a duplicate.
        /// </summary>
        public void ShowIfLimitedAndInPlay()
        {
            SpecialString ss = ShowSpecialString(() => "This card is limited and a copy is already in play.");
            // Shows only while a different copy with this identifier is in play and this card
            // itself is not in play.
            ss.Condition = () => IsInPlay(_cardController.Card.Identifier) && !_cardController.Card.IsInPlay;
        }

        private bool IsInPlay(string identifier)
        {
            // Cards under another card do not count as in play for this check.
            return _cardController.GameController.FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.Identifier == identifier).Count() > 0;
        }

        #endregion
    }
}
