/*
 * When played, destroys every equipment card that this card's turn taker owns, collecting the
 * destroyed ones in a list. It then has the character card deal damage to one selected target: 2
 * projectile damage for each card in that list.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class InventoryBarrageCardController : CardController
    {
        public InventoryBarrageCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The special string shows how many equipment cards this turn taker owns in play,
            // which is the most damage the card can deal.
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(delegate (Card c) { return c.Owner == TurnTaker && c.IsEquipment; }, "equipment", true, false), null, new TurnTaker[] { TurnTaker });
        }

        public override IEnumerator Play()
        {
            List<Card> destroyedCards = new List<Card>();
            // Destroy all equipment cards you own.
            IEnumerator coroutine = DestroyCards(DecisionMaker, (Card card) => card.Owner == this.TurnTaker && card.IsEquipment, false, destroyedCards);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

           // For example, 3 destroyed cards give 6 damage; with none destroyed X is 0, and target
           // selection still runs.
           int X = destroyedCards.Count * 2; // {wraith} deals a target 2 projectile damage for each card destroyed this way.

            IEnumerator coroutine2 = SelectTargetAndDealDamage(CharacterCard, X, DamageType.Projectile);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine2);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
            yield break;
        }
    }
}
