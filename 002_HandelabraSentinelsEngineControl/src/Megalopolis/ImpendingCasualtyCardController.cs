/*
 * Adds two triggers on this card's turn taker. At the start of its turn, heroes are asked to
 * destroy their ongoing cards, and every hero character that did not destroy one takes 3 psychic
 * damage from this card. At the end of its turn, the second trigger calls a response method named
 * for letting one player discard a card to destroy this card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
    public class ImpendingCasualtyCardController : CardController
    {
        public ImpendingCasualtyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, (phaseChange) => DestroyOngoingResponse(phaseChange), new TriggerType[] { TriggerType.DestroyCard, TriggerType.DealDamage });
            AddEndOfTurnTrigger(TurnTaker, (phaseChange) => OnePlayerMayDiscardOneCardToDestroyThisCardResponse(phaseChange), new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DestroyOngoingResponse(PhaseChangeAction phaseChange)
        {
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
            // The turn taker filter accepts every turn taker. storedResults collects each destroy
            // action so the damage step can find who complied.
            IEnumerator discardE = EachPlayerDestroysTheirCards(new LinqTurnTakerCriteria((tt) => true, "heroes with ongoing cards in play"), new LinqCardCriteria(c => c.IsOngoing, "ongoing", true, false), 1, 0, 0, storedResults);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(discardE);
            }
            else
            {
                GameController.ExhaustCoroutine(discardE);

                yield return null;
            }

            // Keeps only the destroy actions that succeeded and belong to a hero, then maps each
            // one to that hero's character card. The query is lazy but only runs after
            // storedResults is filled.
            IEnumerable<Card> destroyers = storedResults.Where((d) => DidDestroyCard(d) && d.CardToDestroy.HeroTurnTakerController != null).Select((d) => d.CardToDestroy.HeroTurnTakerController.CharacterCard);

            // For example, if one of three heroes destroyed an ongoing card, the other two hero
            // character cards each take 3 psychic damage.
            IEnumerator dealDamageE = DealDamage(Card, (card) => card.IsCharacter && card.IsHero && !destroyers.Contains(card), 3, DamageType.Psychic, false, false);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);

                yield return null;
            }
            
        }
    }
}
