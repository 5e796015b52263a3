using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver

{
    public class OphidiaTheDeceiverCardController : CardController
    {

        public OphidiaTheDeceiverCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }


        public override void AddTriggers()
        {



            //At the end of this card's turn, this card deals the hero target with the highest HP X Toxic damage, X equalling {H} plus the number of Voodoo Pins in play.
            Func<Card, int?> X = (Card card) =>

            this.H + this.GameController.FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsVoodooPin, true).Count();
            // X is counted when the damage is dealt, so pins already in play at that point are
            // included. For example, 3 heroes plus 2 Voodoo Pins give 5 Toxic to one target.
            AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamageToHighestHP(this.Card, 1, (Card c) => c.IsHero, X, DamageType.Toxic), TriggerType.DealDamage);

        }
    }
}
