/*
 * Base class for gun cards. It caps how many ammo cards may sit next to the gun, and each subclass
 * passes the cap through the constructor.
 */
using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public abstract class GunCardController : CardController
    {
        public GunCardController(Card card, TurnTakerController turnTakerController, int maxAmmo)
            : base(card, turnTakerController)
        {
            MaximumNumberOfAmmoCards = maxAmmo;

            this.SpecialStringMaker.ShowListOfCardsNextToCard(Card, new LinqCardCriteria(c => c.IsAmmo, "ammo", true));
        }

        public int MaximumNumberOfAmmoCards { get; private set; }

        public override bool CanOtherCardGoNextToThisCard(Card card)
        {
            // Only ammo is limited, and other cards may always go next to the gun. With a cap of 2
            // and two ammo cards already attached, a third ammo card is refused.
            if (card.IsAmmo && GetNumberOfAmmoCardsNextToThisCard() == MaximumNumberOfAmmoCards)
                return false;

            return true;
        }

        private int GetNumberOfAmmoCardsNextToThisCard()
        {
            return Card.NextToLocation.Cards.Where(c => c.IsAmmo).Count();
        }
    }
}
