/*
 * Implements a card whose play deals radiant damage from the hero's character card to one selected
 * target, where the amount is the number of non-hero targets in play. The constructor shows that
 * same count so players can see the amount before playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
    public class GraceUnderFireCardController : CardController
    {
        // Deal X radiant damage to 1 target, where X is the number of non-hero targets in play.

        public GraceUnderFireCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            this.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsInPlayAndNotUnderCard && c.IsTarget && !c.IsHero, "non-hero target"));
        }

        public override IEnumerator Play()
        {
            // X is counted once at play time, before any damage is dealt, using the same criteria
            // as the display; with no non-hero targets in play X is 0.
            int numTargets = FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsTarget && !c.IsHero).Count();
            IEnumerator coroutine = this.SelectTargetAndDealDamage(this.CharacterCard, numTargets, DamageType.Radiant);
            // Either Unity schedules the coroutine, or it is run to completion right here; each
            // Play below follows this pattern.
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}
