/*
 * Base class for plating cards. Each subclass passes in the damage types it protects against.
 * Playing one returns plating cards in play, chosen by the plating criteria below, to their
 * owners' hands. While in play, it reduces damage of its types dealt to the character card by 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public abstract class PlatingCardController : CardController
    {
        public PlatingCardController(Card card, TurnTakerController turnTakerController, IEnumerable<DamageType> damageTypes)
            : base(card, turnTakerController)
        {
            this.DamageTypes = damageTypes;
        }

        /// <summary>
        /// The reduce trigger reads this property on every check, so assigning a new set changes
        /// which damage is reduced.
        /// </summary>
        public IEnumerable<DamageType> DamageTypes { get; set; }

        public override IEnumerator Play()
        {
            IEnumerator routine = ReturnCardsInPlayToOwnersHand(new LinqCardCriteria(c => c.IsPlating, "plating", true, false));
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(routine);
            }
            else
            {
                GameController.ExhaustCoroutine(routine);
            }
        }

        public override void AddTriggers()
        {
            // For example, 5 toxic damage to the character card while Ablative Coating is in play
            // becomes 3, but 5 fire damage is left unchanged.
            this.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.CharacterCard && this.DamageTypes.Contains(dd.DamageType), 2);
        }
    }
}
