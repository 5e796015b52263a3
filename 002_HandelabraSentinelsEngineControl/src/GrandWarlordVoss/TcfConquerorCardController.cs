/*
 * Defines a card that is immune to melee damage and acts on each of its owner's turns. At the
 * start of the turn, the decision maker destroys a hero ongoing card; at the end, the card deals 3
 * fire damage to cards matching IsHero. Each response wraps one engine coroutine and either hands
 * it to Unity or drains it in place, depending on UseUnityCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class TcfConquerorCardController : CardController
    {
        public TcfConquerorCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddImmuneToDamageTrigger(d => d.Target == this.Card && d.DamageType == DamageType.Melee);
            this.AddStartOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(StartOfTurnResponse), TriggerType.DestroyCard);
            this.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(EndOfTurnResponse), TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator EndOfTurnResponse(PhaseChangeAction phaseChange)
        {
            IEnumerator damage = DealDamage(this.Card, c => c.IsHero, 3, DamageType.Fire);
            // Under Unity the engine runs the coroutine. Otherwise ExhaustCoroutine runs it to
            // completion here, and the null yield still gives the iterator a step.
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

        private IEnumerator StartOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // The criteria requires a card to be both ongoing and hero; the string is the label
            // passed with that criteria.
            IEnumerator destroy = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria(c => c.IsOngoing && c.IsHero, "hero ongoing"));
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroy);
            }
            else
            {
                this.GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
        }
    }
}
