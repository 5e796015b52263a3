using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
	public class DannyBoyCardController : CardController
	{
		public DannyBoyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        //==============================================================
        // Up to X targets, where X is the number of bounty cards in
        // play: 2 Fire damage each.
        //==============================================================
        public override IEnumerator UsePower(int index = 0)
        {
            // X is a delegate, so the bounty count is taken each time it is called rather than
            // fixed at power start. Cards under other cards are not counted.
            Func<int> X = () => FindCardsWhere(card => card.IsInPlayAndNotUnderCard && card.IsBounty).Count();

            IEnumerator e = null;

            // There are no bounty cards in play, send a message.
            if (X() == 0)
            {
                e = SendMessage("There are no bounty cards in play, so no targets will be dealt damage.");
            }
            // There are bounty cards in play, do the thing.
            else
            {
                e = SelectTargetsAndDealDamage(
                    CharacterCard,
                    card => 2,
                    DamageType.Fire,
                    X,
                    false,
                    0
                );
            }

            // Unity mode hands e to the engine's coroutine runner; the other mode exhausts it in
            // place.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }
	}
}
