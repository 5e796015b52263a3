/*
 * Card that punishes heroes for playing cards and damages everything at the end of its owner's
 * turn. AddTriggers registers an after-play trigger and an end-of-turn trigger. The end-of-turn
 * trigger calls DealMuchDamageResponse, which builds three one-point damage actions and passes
 * them to DealMultipleInstancesOfDamage.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.PikeIndustrialComplex
{
    public class SupercooledTrisolventVatCardController : CardController
    {
        public SupercooledTrisolventVatCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// The play trigger skips cards that are put into play rather than played, and it fires
        /// after the play to hit the character card of the played card's owner.
        /// </summary>
        public override void AddTriggers()
        {
            // when a hero plays a hero card, deal that hero's character 1 cold damage
            this.AddTrigger((PlayCardAction p) => p.TurnTakerController.IsHero && p.CardToPlay.IsHero && !p.IsPutIntoPlay, (PlayCardAction p) => this.DealDamage(this.Card, p.CardToPlay.Owner.CharacterCard, 1, DamageType.Cold), TriggerType.DealDamage, TriggerTiming.After);

            // at the end of the turn, deal 1 cold, 1 toxic and 1 energy damage
            base.AddEndOfTurnTrigger(TurnTaker, DealMuchDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealMuchDamageResponse(PhaseChangeAction action)
        {
            // Each action has this card as its source and a null target; the targets come from the
            // predicate given to DealMultipleInstancesOfDamage, which accepts every card.
            List<DealDamageAction> info = new List<DealDamageAction>();
            info.Add(new DealDamageAction(GetCardSource(), Card, null, 1, DamageType.Cold));
            info.Add(new DealDamageAction(GetCardSource(), Card, null, 1, DamageType.Toxic));
            info.Add(new DealDamageAction(GetCardSource(), Card, null, 1, DamageType.Energy));

            IEnumerator coroutine = this.DealMultipleInstancesOfDamage(info, (Card c) => true);
            // Under Unity the coroutine is started and awaited; otherwise ExhaustCoroutine runs it
            // to completion synchronously before the single yield.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

    }
}
