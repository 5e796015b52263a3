/*
 * Sets up a card that ignores damage of one configurable type and, at the end of its owner's turn,
 * deals damage to heroes according to protected flags and values. AddTriggers registers both
 * reactions, and Play does nothing. EndOfTurnResponse reads the properties each time it fires, so
 * whatever values they hold when the turn ends decide the damage. Nothing in this class sets the
 * properties, so their values come from outside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundCardController : CardController
    {
        public GeneBoundCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// EndOfTurnResponse checks these flags in a fixed order: lowest-HP first, then highest-HP,
        /// then all heroes. The first true flag wins.
        /// </summary>
        protected bool DamageAllHeroes { get; set; }
        protected int DamageAmount { get; set; }
        protected bool DamageHighestHero { get; set; }
        protected bool DamageLowestHero { get; set; }
        protected DamageType DamageType { get; set; }

        public override void AddTriggers()
        {
            // The immunity predicate reads DamageType each time it is evaluated, so a later change
            // to the property changes which damage the card ignores.
            this.AddImmuneToDamageTrigger(d => d.Target == this.Card && d.DamageType == this.DamageType);
            this.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(EndOfTurnResponse), TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        protected virtual IEnumerator EndOfTurnResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator damage = null;

            // Only one branch runs. If all three flags are false, damage stays null and the method
            // ends without dealing damage or yielding anything.
            if (this.DamageLowestHero)
            {
                damage = DealDamageToLowestHP(
                    this.Card,
                    1,
                    (Card c) => c.IsHero,
                    this.DamageAmount,
                    this.DamageType
                );
            }
            else if (this.DamageHighestHero)
            {
                damage = DealDamageToHighestHP(
                    this.Card,
                    1,
                    (Card c) => c.IsHero,
                    this.DamageAmount,
                    this.DamageType
                );
            }
            else if (this.DamageAllHeroes)
            {
                damage = DealDamage(
                    this.Card,
                    (Card c) => c.IsHero,
                    this.DamageAmount,
                    this.DamageType
                );
            }

            if (damage != null)
            {
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(damage);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(damage);
                    yield return null;
                }
            }
        }
    }
}
