/*
 * Victim cards share this base class. When a victim is destroyed, its owner's character card
 * regains HP, and the character may first deal psychic damage to hero characters. Subclasses call
 * PutThisCardUnderSafeHouse to rescue the victim; this moves it into the Safe House's under
 * location and then drops the victim's triggers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public abstract class VictimCardController : CardController
    {
        public VictimCardController(Card card, TurnTakerController turnTakerController, bool alsoDealDamage = false) : base(card, turnTakerController)
        {
            // Set once at construction; it decides whether the destroy response deals damage
            // before restoring HP.
            this.AlsoDealDamage = alsoDealDamage;
        }

        private bool AlsoDealDamage { get; set; }

        protected Location UnderTheSafeHouse
        {
            get
            {
                // The Safe House controller is looked up by its identifier each time the property
                // is read.
                return base.GameController.FindCardController("SafeHouse").Card.UnderLocation;
            }
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            AddWhenDestroyedTrigger(new Func<DestroyCardAction, IEnumerator>(this.GainHPResponse), new TriggerType[]
            {
                TriggerType.GainHP
            });
        }

        private IEnumerator GainHPResponse(DestroyCardAction action)
        {
            if (this.AlsoDealDamage)
            {
                // This runs only for subclasses constructed with alsoDealDamage true: each hero
                // character card takes 2 psychic damage from the owner's character card.
                IEnumerator damageEnumerator = this.DealDamage(this.CharacterCard, (Card c) => c.IsHero && c.IsCharacter, 2, DamageType.Psychic, false, false, null, null, null, false, null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(damageEnumerator);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(damageEnumerator);
                    yield return null;
                }
            }
            // The HP is restored after any damage step, by the amount H.
            IEnumerator hpEnumerator = base.GainHP(this.CharacterCard, this.H, null, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(hpEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(hpEnumerator);
                yield return null;
            }
            yield break;
        }

        protected IEnumerator PutThisCardUnderSafeHouse()
        {
            // The move to the Safe House's under location must finish before the triggers are
            // removed.
            IEnumerator putEnumerator = base.MoveCard(base.Card, this.UnderTheSafeHouse, false, false, false, true, false, null, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(putEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(putEnumerator);
                yield return null;
            }
            // Removes this controller's triggers, including the when-destroyed response, so a
            // stored victim no longer affects play.
            base.RemoveAllTriggers(null);
            yield break;
        }
    }
}
