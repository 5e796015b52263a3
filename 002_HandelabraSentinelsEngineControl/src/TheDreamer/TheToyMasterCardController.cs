/*
 * At the start of its turn, this card hits the non-villain target with the highest HP for psychic
 * damage that grows with equipment in play, and it shows that equipment count.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class TheToyMasterCardController : CardController
	{
		public TheToyMasterCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			this.SpecialStringMaker.ShowNumberOfCardsInPlay(
                new LinqCardCriteria((c) => c.IsEquipment, "equipment", showInEffectsList: true)
			);
		}
			
		public override void AddTriggers ()
		{
            // Damage is the count of equipment in play and not under a card, plus one: with two
            // such cards in play the function returns 3.
            AddDealDamageAtStartOfTurnTrigger(TurnTaker, Card, (c) => !c.IsVillain, TargetType.HighestHP, 0, DamageType.Psychic, false, false, 1, 1, null, (Card card) => FindCardsWhere((c) => c.IsInPlayAndNotUnderCard && c.IsEquipment).Count() + 1);
        }
			
	}
}
