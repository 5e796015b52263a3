using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class DeviousDisruptionCardController : CardController
    {
        //==============================================================
        // Each player destroys an ongoing or equipment card from play.
        // {BaronBlade} deals each hero 3 lightning damage plus 1 for
        // every hero ongoing and equipment card in play.
        //==============================================================

        public DeviousDisruptionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Destruction runs first so the bonus damage counts only the hero ongoing and equipment
        /// cards that survive.
        /// </summary>
        public override IEnumerator Play()
        {
            // Each player destroys an ongoing or equipment card from play.
            IEnumerator e = base.EachPlayerDestroysTheirCards(
                new LinqTurnTakerCriteria((TurnTaker tt) => true, "players with equipment or ongoing cards in play"),
                new LinqCardCriteria((Card c) => c.IsEquipment || c.IsOngoing, "equipment or ongoing", true), 
                null, 0, 0);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
            }
            {
                // {BaronBlade} deals each hero 3 lightning damage plus 1 for every hero ongoing and equipment card in play.
                Func<Card, int?> X = ((Card card) => (GameController.FindCardsWhere((Card c) => c.IsInPlay && c.IsHero && (c.IsEquipment || c.IsOngoing), true).Count() + 3));
                var damage = DealDamage(this.CharacterCard, (Card c) => c.IsHero, X, DamageType.Lightning);
                
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(damage);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(damage);
                }
            }
            yield break;
        }
    }
}
