/*
 * MoveCardDestination pairs a location with a top-or-bottom choice. MoveCardDecision offers a hero
 * a list of these destinations and keeps the chosen one in Destination. The decision counts as
 * complete only once Destination has a non-null Location. It can never be skipped and has
 * auto-deciding turned off.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A default instance has a null Location, and the decision treats that as "nothing chosen
    /// yet".
    /// </summary>
    public struct MoveCardDestination
    {
        public Location Location;
        public bool ToBottom;

        public MoveCardDestination(Location location, bool toBottom = false)
        {
            Location = location;
            ToBottom = toBottom;
        }

        public override string ToString()
        {
            if (Location == null)
            {
                return "Uninitialized MoveCardDestination";
            }

            // Formats as owner name, Bottom or Top, then the location name.
            return String.Format("{0} - {1} of {2}", Location.OwnerName, ToBottom ? "Bottom" : "Top", Location.Name);
        }
    }

    public class MoveCardDecision : DecisionBase
    {
        public MoveCardDecision(GameController gameController, HeroTurnTakerController hero, Card cardToMove, IEnumerable<MoveCardDestination> possibleDestinations, SelectionType selectionType = SelectionType.MoveCard, CardSource cardSource = null)
            : base(gameController, hero, cardSource)
        {
            CardToMove = cardToMove;
            PossibleDestinations = possibleDestinations;
            // Auto-deciding is switched off, so a hero must pick the destination.
            AllowAutoDecide = false;
            SelectionType = selectionType;
        }

        /// <summary>
        /// The card that is being moved.
        /// </summary>
        public Card CardToMove { get; private set; }

        public override bool Completed
        {
            get
            {
                return Destination.Location != null;
            }
        }

        /// <summary>
        /// The place the player has chosen the card be moved to
        /// A null Location means they haven't chosen anything yet.
        /// </summary>
        public MoveCardDestination Destination { get; set; }

        public override bool IsOptional
        {
            get
            {
                return false;
            }
        }

        public IEnumerable<MoveCardDestination> PossibleDestinations { get; private set; }

        public override void ChooseIndex(int index)
        {
            // An index that is out of range gives the default struct, whose Location is null, so
            // Completed stays false.
            Destination = PossibleDestinations.ElementAtOrDefault(index);
        }

        public override string ToString()
        {
            return String.Format("[MoveCardDecision: CardToMove={0}, Destination={1}]", CardToMove.Title, Destination);
        }
    }
}
