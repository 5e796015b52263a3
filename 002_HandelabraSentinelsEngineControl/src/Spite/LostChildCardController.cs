/*
 * A Victim card that, at the start of each unflipped hero's turn, has Spite deal that hero H - 1
 * melee damage. It moves itself under the Safe House if the damage lands. A temporary
 * DealDamageAction trigger, registered just for that hit and removed afterwards, performs the
 * move.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class LostChildCardController : VictimCardController
    {
        public LostChildCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController, false)
        {

        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            base.AddTriggers();
            // ...At the start of each of the hero turn takers' turns, ...if they are not flipped... 
            AddTrigger<PhaseChangeAction>((PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker.IsHero && !p.ToPhase.TurnTaker.CharacterCard.IsFlipped, DealDamageToSaveVictimResponse, new TriggerType[]
            {
                TriggerType.DealDamage, TriggerType.MoveCard

            }, TriggerTiming.After);
        }

        private IEnumerator DealDamageToSaveVictimResponse(PhaseChangeAction phaseChange)
        {
            // CanDealDamage returns the card stopping Spite's character card from dealing damage,
            // or null when nothing does; the message names that card.
            Card preventor = GameController.CanDealDamage(CharacterCard);
            if(preventor != null)
            {
                var sendMessage = SendMessage(preventor.Title + " prevents Spite from dealing damage, so Lost Child cannot move under the Safe House.", Priority.Low, new Card[] { preventor });
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(sendMessage);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(sendMessage);
                    yield return null;
                }
            }
            else
            {
                HeroTurnTakerController hero = GameController.FindHeroTurnTakerController(phaseChange.ToPhase.TurnTaker.ToHero());
                List<DealDamageAction> storedResults = new List<DealDamageAction>();
                // Added before the damage so it is in place when the hit resolves. It only matches
                // damage from this card that reached the hero's character card and was actually
                // dealt, so damage reduced away leaves Lost Child where it is.
                ITrigger trigger = AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.Target == hero.CharacterCard && dd.CardSource.Card == Card && dd.DidDealDamage, (DealDamageAction dd) => PutThisCardUnderSafeHouse(), TriggerType.MoveCard, TriggerTiming.After);
                // For example H = 4 deals 3 damage.
                IEnumerator dealDamage = DealDamage(CharacterCard, hero.CharacterCard, H - 1, DamageType.Melee, false, true, false, null, storedResults);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(dealDamage);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(dealDamage);
                    yield return null;
                }
                // Removed right after so later damage from this card cannot move it again.
                RemoveTrigger(trigger);
            }

            yield break;
        }
    }
}
