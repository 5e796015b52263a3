/*
 * A villain card that shields citizens and brings back a partner card. While it is in play, damage
 * dealt to any citizen target is reduced by 1. At the end of its owner's turn, the card with
 * identifier CitizenHammer is played from that turn taker's trash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenAnvilCardController : CardController
	{
		public CitizenAnvilCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
            // Example: 3 damage aimed at a citizen target arrives as 2.
            AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target.IsCitizen, 1);

            //At the end of this card's turn, put “Citizen Hammer” into play from its trash.
            AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.PutIntoPlayResponse), TriggerType.PlayCard, null);
		}

		private IEnumerator PutIntoPlayResponse(PhaseChangeAction phaseChange)
		{
            IEnumerator e = base.PlayCardFromLocation(base.TurnTaker.Trash, "CitizenHammer", true);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e);
            }
            yield break;
		}
	}
}
