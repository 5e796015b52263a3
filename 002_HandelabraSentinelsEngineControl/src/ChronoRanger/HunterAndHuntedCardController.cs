using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class HunterAndHuntedCardController : CardController
    {
        public HunterAndHuntedCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //Damage dealt to or by Chrono Ranger is increased by X, where X is the number of bounty cards in play.
            AddIncreaseDamageTrigger(dd => dd.DamageSource == CharacterCard || dd.Target == CharacterCard, card => GameController.FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsBounty, true).Count());
        }
    }
}
