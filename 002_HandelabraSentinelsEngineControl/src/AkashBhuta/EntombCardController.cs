/*
 * At the start of this turn taker's turn, the character card deals H psychic damage to every
 * non-villain target, and the results decide whether this card survives. It is destroyed only when
 * each active hero's character card actually took damage. Otherwise a message explains why it
 * stays.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
    public class EntombCardController : CardController
    {
        public EntombCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DealDamageAndDestroyThisCardResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealDamageAndDestroyThisCardResponse(PhaseChangeAction phaseChange)
        {
            var storedResults = new List<DealDamageAction>();
            IEnumerator e = DealDamage(CharacterCard, (Card c) => !c.IsVillain, H, DamageType.Psychic, false, false, storedResults, null, null, false, null, null);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
            // Only damage that landed on a hero character card counts; hits on other hero targets,
            // and damage that was not dealt, are ignored.
            var heroesThatTookDamage = from dd in storedResults where dd.DidDealDamage && dd.Target.IsHero && dd.Target.Owner.CharacterCard == dd.Target select dd.Target.Owner.ToHero();
            // With three active heroes and two of them hit, the check fails and the card stays;
            // with no active heroes, All is true and the card is destroyed.
            if (FindActiveHeroTurnTakerControllers().All((HeroTurnTakerController httc) => heroesThatTookDamage.Contains(httc.HeroTurnTaker)))
            {
                e = DestroyCard(Card, false, null, null);
            }
            else
            {
                e = SendMessage("Not all heroes took damage from " + Card.Title + ", so it will not be destroyed.");
            }
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }

        //    [Entomb]: Start of turn: Dealt H Psychic Damage to all non-villain targets.
        //If all Heroes took damage this way, destroy this card.
    }
}
