/*
 * Gives a villain card an end-of-villain-turn attack on the single hero target with the highest
 * HP, with damage equal to this card's own current HP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class BladeBattalionCardController : CardController
    {
        public BladeBattalionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //At the end of the villain turn, deal the hero target with the highest HP X melee damage, where X is this card's current HP.
            base.AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator> (DealDamageResponse), TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        protected IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // HP is read when the trigger fires, not when the card is played; at 5 HP the attack
            // deals 5 melee damage.
            int X = Card.HitPoints.Value;
            IEnumerator damage = DealDamageToHighestHP(Card, 1, c => c.IsHero, X, DamageType.Melee);
            // Under Unity the engine steps the damage coroutine; otherwise it is run to completion
            // here before this response yields.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage);
            }
            else
            {
                GameController.ExhaustCoroutine(damage);
                yield return null;
            }
        }
    }
}
