/*
 * Plays a card that lets the hero deal melee damage to one chosen target, with the amount equal to
 * the number of burst cards in their trash.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class LightspeedBarrageCardController : DamageBasedOnBurstInTrashCardController
    {
        public LightspeedBarrageCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The card argument is ignored and the count is taken on each call. So 3 burst cards
            // in the trash mean 3 damage, and none mean 0.
            Func<Card, int?> X = delegate (Card c)
            {
                return TurnTaker.Trash.Cards.Where(card => card.IsBurst).Count();
            };

            IEnumerator dealDamage = SelectTargetAndDealDamage(CharacterCard, X, DamageType.Melee, false);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamage);
                yield return null;
            }
            yield break;
        }
    }
}
