/*
 * Holds an ordered stack of cards for one zone, such as a deck, hand, trash or play area, owned
 * either by a turn taker or by a card. The list runs bottom to top: index 0 is the bottom card and
 * the last entry is the top. TopCard, BottomCard, GetTopCards, GetBottomCards and AddCard all
 * depend on that order. Owner details are looked up on each read, so a card-owned location reaches
 * its game and turn taker through the owning card's owner. Adding or removing a card also sets
 * that card's Location, and custom serialization saves the owner, name, in-play override and card
 * list.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [Serializable]
    public class Location : ISerializable
    {
        #region Fields (1)

        /// <summary>
        /// Set only when a turn taker owns the location; card-owned locations leave it null and
        /// find their turn taker through OwnerCard.
        /// </summary>
        private TurnTaker _ownerTurnTaker;
        /// <summary>
        /// Ordered bottom to top; index 0 is the bottom card.
        /// </summary>
        private List<Card> _cards = new List<Card>();
        #endregion Fields

        #region Constructors (3)

        public Location(TurnTaker ownerTurnTaker, LocationName name)
        {
            _ownerTurnTaker = ownerTurnTaker;
            Name = name;
        }

        public Location(Card ownerCard, LocationName name)
        {
            OwnerCard = ownerCard;
            Name = name;
        }

        public Location(SerializationInfo info, StreamingContext context)
        {
            // Restores the values written by GetObjectData; a missing Name falls back to Deck.
            OverrideIsInPlay = SerializationHelper.TryLoadProperty<bool?>(info, "OverrideIsInPlay", false, null);
            OwnerCard = SerializationHelper.TryLoadProperty<Card>(info, "OwnerCard", false);
            Name = SerializationHelper.TryLoadProperty<LocationName>(info, "Name", false, LocationName.Deck);

            try
            {
                // Reads the owner under the key GetObjectData writes. If that read throws, it
                // retries under the key SerializationHelper derives from the property name
                // OwnerTurnTaker.
                _ownerTurnTaker = (TurnTaker)info.GetValue("_ownerTurnTaker", typeof(TurnTaker));
            }
            catch
            {
                string property = SerializationHelper.GetFieldName("OwnerTurnTaker");
                _ownerTurnTaker = (TurnTaker)info.GetValue(property, typeof(TurnTaker));
            }

            _cards = (List<Card>)info.GetValue("_cards", typeof(List<Card>));
        }

        #endregion Constructors

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.SaveProperty<bool?>(info, "OverrideIsInPlay", OverrideIsInPlay);
            SerializationHelper.SaveProperty<Card>(info, "OwnerCard", OwnerCard);
            SerializationHelper.SaveProperty<LocationName>(info, "Name", Name);
            SerializationHelper.SaveField<TurnTaker>(info, "_ownerTurnTaker", _ownerTurnTaker);
            SerializationHelper.SaveField<List<Card>>(info, "_cards", _cards);
        }
        #region Properties (20)

        public LocationName Name { get; private set; }

        /// <summary>
        /// When set, this decides IsInPlay in either direction; null means the usual rule applies.
        /// </summary>
        public bool? OverrideIsInPlay { get; set; }

        public Card OwnerCard { get; private set; }

        /// <summary>
        /// Gets the bottom card.
        /// </summary>
        /// <value>The bottom card.</value>
        public Card BottomCard
        {
            get
            {
                // First list entry, or null when the location is empty.
                return Cards.FirstOrDefault();
            }
        }

        public bool HasCards
        {
            get
            {
                return Cards.Count() > 0;
            }
        }
        /// <summary>
        /// Gets the cards in this location.
        /// </summary>
        /// <value>The cards.</value>
        public IEnumerable<Card> Cards
        {
            get
            {
                return _cards;
            }
        }

        public Game Game
        {
            get
            {
                // A turn-taker owner comes first. Otherwise the game is reached through the owning
                // card's owner, and null is returned when neither owner is set.
                if (OwnerTurnTaker != null)
                {
                    return OwnerTurnTaker.Game;
                }
                if(OwnerCard != null)
                {
                    return OwnerCard.Owner.Game;
                }
                return null;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return Cards.Count() == 0;
            }
        }

        public bool IsInPlay
        {
            get
            {
                // Checked in order: the explicit override, then the owning card's in-play state,
                // and only then the location name. Cards under or next to a card therefore follow
                // that card.
                if (OverrideIsInPlay != null)
                {
                    return (bool)OverrideIsInPlay;
                }
                if(OwnerCard != null)
                {
                    return OwnerCard.IsInPlay;
                }
                return Name == LocationName.PlayArea || Name == LocationName.NextToCard || Name == LocationName.UnderCard;
             }
        }

        /// <summary>
        /// Determines whether [is in play and not under card].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is in play and not under card]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInPlayAndNotUnderCard
        {
            get
            {
                // An under-card location counts as in play but is excluded here.
                return IsInPlay && !(Name == LocationName.UnderCard);
            }
        }

        /// <summary>
        /// Determines whether this instance is deck.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is deck; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeck
        {
            get
            {
                return this.Name == LocationName.Deck;
            }
        }

        /// <summary>
        /// Determines whether this instance is trash.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is trash; otherwise, <c>false</c>.
        /// </value>
        public bool IsTrash
        {
            get
            {
                return this.Name == LocationName.Trash;
            }
        }

        public bool IsNextToCard
        {
            get
            {
                return Name == LocationName.NextToCard;
            }
        }

        public bool IsUnderCard
        {
            get
            {
                return Name == LocationName.UnderCard;
            }
        }

        public bool IsRevealed
        {
            get
            {
                return Name == LocationName.Revealed;
            }
        }

        public bool IsOutOfGame
        {
            get
            {
                return Name == LocationName.OutOfGame;
            }
        }

        public bool IsHand
        {
            get
            {
                return Name == LocationName.Hand;
            }
        }

        public string OwnerName
        {
            get
            {
                if (OwnerTurnTaker != null)
                {
                    return OwnerTurnTaker.Name;
                }
                if (OwnerCard != null)
                {
                    return OwnerCard.Title;
                }
                return null;
            }
        }

        public TurnTaker OwnerTurnTaker
        {
            get
            {
                if (_ownerTurnTaker != null)
                {
                    return _ownerTurnTaker;
                }
                if (OwnerCard != null)
                {
                    // A card-owned location reports the owning card's owner as its turn taker.
                    return (TurnTaker)OwnerCard.Owner;
                }
                return null;
            }
        }

        public Card TopCard
        {
            get
            {
                // Last list entry, or null when the location is empty.
                return Cards.LastOrDefault();
            }
        }

        public int NumberOfCards
        {
            get {
                return Cards.Count();
            }
        }

        #endregion Properties

        #region Methods (8)

        // Public Methods (7) 

        public void AddCard(Card card, bool toEnd = false, int offset = 0)
        {
            // With toEnd, the card goes offset positions above the bottom; with offset 0 it
            // becomes the new bottom card.
            if(toEnd)
            {
                _cards.Insert(offset, card);
            }
            else if(offset == 0)
            {
                // By default the card goes on top.
                _cards.Add(card);
            }
            else
            {
                // Otherwise the card lands offset positions below the top. With 5 cards and offset
                // 2 the index is 3, leaving two cards above it.
                _cards.Insert(_cards.Count() - offset, card);
            }
            // Only this location's list and the card's back-reference change; nothing here takes
            // the card out of another location's list.
            card.Location = this;
        }

        /// <summary>
        /// Gets the bottom cards.
        /// </summary>
        /// <param name="numberOfCards">The number of cards.</param>
        /// <returns></returns>
        public IEnumerable<Card> GetBottomCards(int numberOfCards)
        {
            // Returns cards in bottom-first order. A count above the number of cards returns them
            // all, and zero or less returns none.
            return _cards.Take(numberOfCards);
        }

        /// <summary>
        /// Gets the top cards.
        /// </summary>
        /// <param name="numberOfCards">The number of cards.</param>
        /// <returns></returns>
        public IEnumerable<Card> GetTopCards(int numberOfCards)
        {
            // Copying to an array first makes Reverse bind to the LINQ version, which returns a
            // reversed sequence. Calling Reverse on the List itself would reverse _cards in place.
            // The result lists the top card first: for [a, b, c] and 2 it yields c, b.
            var cards = _cards.ToArray<Card>().Reverse();
            return cards.Take(numberOfCards);
        }

        /// <summary>
        /// Determines whether this instance has the specified card.
        /// </summary>
        /// <param name="card">The card.</param>
        /// <returns></returns>
        public bool HasCard(Card card)
        {
            return Cards.Contains(card);
        }

        public void RemoveCard(Card card)
        {
            _cards.Remove(card);
            card.Location = null;
        }

        /// <summary>
        /// Shuffles this instance.
        /// </summary>
        public void ShuffleCards()
        {
            // Uses the game's random source, so the location needs an owner that leads to a Game;
            // Game is null otherwise.
            _cards.Shuffle<Card>(Game.RNG);
        }

        /// <summary>
        /// For debug purposes.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("[Location: Owner={0}, Name={1}, OverrideIsInPlay={2}, Card Count={3}, _cards=\n\t\t\t{4}]",
                OwnerName,
                Name,
                OverrideIsInPlay,
                _cards.Count,
                _cards.ToRecursiveString(",\n\t\t\t"));
        }

        #endregion Methods

        public string GetFriendlyName()
        {
            switch (this.Name)
            {
                case LocationName.Deck:
                    // Decks and trashes get generic environment or villain wording, and otherwise
                    // use the owner's name. These branches read OwnerTurnTaker, so it must be set.
                    if (this.OwnerTurnTaker.IsEnvironment)
                    {
                        return "the environment deck";
                    }
                    if (this.OwnerTurnTaker.IsVillain)
                    {
                        return "the villain deck";
                    }
                    return this.OwnerName + "'s deck";
                case LocationName.NextToCard:
                    // Next-to and under locations are named after the owning card, so they need
                    // OwnerCard.
                    return "next to " + OwnerCard.Title;
                case LocationName.Hand:
                    return OwnerName + "'s hand";
                case LocationName.OutOfGame:
                    return "out of game";
                case LocationName.PlayArea:
                    return OwnerName + "'s play area";
                case LocationName.Revealed:
                    return OwnerName + "'s revealed cards";
                case LocationName.Trash:
                    if (this.OwnerTurnTaker.IsEnvironment)
                    {
                        return "the environment trash";
                    }
                    if (this.OwnerTurnTaker.IsVillain)
                    {
                        return "the villain trash";
                    }
                    return this.OwnerName + "'s trash";
                case LocationName.UnderCard:
                    return "under " + OwnerCard.Title;
                default:
                    // Any other name falls back to the enum value's text.
                    return Name.ToString();
            }
        }
    }
}
