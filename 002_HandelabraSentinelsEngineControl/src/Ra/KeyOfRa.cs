/*
 * Holds four card controllers for Ra, each tying an effect to Ra's character card through engine
 * trigger and coroutine helpers. Flame Barrier and Solar Flare act only through triggers added in
 * AddTriggers. The Staff of Ra pairs a damage boost and an HP gain on play with a power that
 * destroys the card after use. Wrathful Gaze's power destroys a low-HP target, or reports that
 * none exists. Coroutines are either yielded to Unity or drained in place according to
 * UseUnityCoroutines.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
    public class FlameBarrierCardController : CardController
    {
        public FlameBarrierCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Fires only when the damage target is Ra's character card, and the counter damage
            // comes from that same card as fire. The numbers 1 and 2 go to the engine helper as
            // given.
            this.AddCounterDamageTrigger(dealDamage => dealDamage.Target == this.CharacterCard, CharacterCard, 1, 2, DamageType.Fire);
        }
    }
    public class SolarFlareCardController : CardController
    {
        public SolarFlareCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Adds 2 only to fire damage whose source is the character card; other damage types
            // and other sources are untouched.
            this.AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageType == DamageType.Fire && dealDamage.DamageSource == this.CharacterCard, 2);
            // At the end of this turn taker's turn, the helper either deals damage or destroys
            // this card. The character card is passed in both card slots with 4 psychic damage, so
            // the damage option lands on Ra's own character card.
            this.AddDealDamageOrDestroyThisCardTrigger((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsEnd && phaseChange.ToPhase.TurnTaker == this.TurnTaker, this.CharacterCard, this.CharacterCard, 4, DamageType.Psychic);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
    public class TheStaffOfRaCardController : CardController
    {
        public TheStaffOfRaCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Unlike Solar Flare's boost, this one has no damage-type check, so all damage from
            // the character card gets +1. With both cards in play, 3 fire damage from Ra would
            // become 3 + 2 + 1 = 6.
            this.AddIncreaseDamageTrigger(dealDamage => dealDamage.DamageSource == this.CharacterCard, 1);
        }

        public override IEnumerator Play()
        {
            // Playing the card restores 3 HP to the character card before the method ends.
            IEnumerator gainHPE = base.GainHP(this.CharacterCard, 3);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(gainHPE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(gainHPE);
                yield return null;
            }
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator dealDamageE = base.SelectTargetAndDealDamage(this.CharacterCard, 3, DamageType.Projectile, false, false, null, null, null, false, false, null, null, false, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
            // Destruction runs only after the damage coroutine has finished, so the damage is
            // chosen and dealt before the card leaves play. Each use of the power therefore also
            // removes the card.
            IEnumerator destroyE = base.DestroyCard(this.Card, false, null, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroyE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
            yield break;
        }
    }
    public class WrathfulGazeCardController : CardController
    {
        public WrathfulGazeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The pre-check looks for in-play targets with 2 or fewer HP, so the selection is only
            // offered when one exists. IsTarget is tested before HitPoints.Value, so HitPoints is
            // read only for targets.
            if (this.GameController.FindCardsWhere(card => card.IsInPlay && card.IsTarget && card.HitPoints.Value <= 2).Count() > 0)
            {
                // Ra's hero turn taker controller makes the choice, using the same HP limit of 2
                // as the pre-check.
                IEnumerator destroyE = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsTarget && c.HitPoints.Value <= 2, "targets with 2 or fewer HP", false, false), false);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(destroyE);
                    // In the Unity branch the method ends here; the exhaust path below runs only
                    // when UseUnityCoroutines is false.
                    yield break;
                }
                this.GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
            else
            {
                IEnumerator message = base.GameController.SendMessageAction("There are no targets in play with 2 or fewer HP.", Priority.High, base.GetCardSource(null), null, false);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(message);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug("There are no targets in play with 2 or fewer HP.");
            }
            yield break;
        }
    }
}
