/*
 * When played, the villain character deals H - 1 infernal damage to every hero that matches the
 * predicate. Each villain relic then gains H + 1 HP, so with H of 4 that is 3 damage and 5 HP.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
    public class FallenAngelCardController : CardController
    {
        public FallenAngelCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator damage = DealDamage(CharacterCard, (Card card) => card.IsHero, H - 1, DamageType.Infernal);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                yield return null;
            }
            // Runs only after all the damage has resolved, so relic healing never comes between
            // the hits.
            IEnumerator relicHP = base.GainHP(base.DecisionMaker, (Card card) => card.IsRelic && card.IsVillain, H + 1, null, false, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(relicHP);
            }
            else
            {
                base.GameController.ExhaustCoroutine(relicHP);
                yield return null;
            }
        }
    }
}
