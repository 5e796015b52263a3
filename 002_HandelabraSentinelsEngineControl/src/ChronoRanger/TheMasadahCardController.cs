/*
 * A power dealing one chosen target energy damage equal to the number of bounty cards in play and
 * not under other cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class TheMasadahCardController : CardController
    {
        public TheMasadahCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        //==============================================================
        // One target: X Energy damage, where X is the number of bounty
        // cards in play.
        //==============================================================
        public override IEnumerator UsePower(int index = 0)
        {
            // Given as a function so the count is taken when the engine evaluates the damage
            // rather than here; the card argument is ignored. With 3 bounty cards in play the
            // target takes 3, with none it takes 0.
            Func<Card, int?> X = card => (int?)FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsBounty).Count();

            IEnumerator e = SelectTargetAndDealDamage(CharacterCard, X, DamageType.Energy, false, true);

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
