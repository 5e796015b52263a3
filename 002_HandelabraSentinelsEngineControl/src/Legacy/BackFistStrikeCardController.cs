/*
 * One-shot card whose play has the hero character card deal 4 melee damage to a single target
 * picked by the player.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class BackFistStrikeCardController : CardController
    {
        public BackFistStrikeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            IEnumerator dealDamage = SelectTargetAndDealDamage(CharacterCard, 4, DamageType.Melee);
            // Either step through the damage under Unity or exhaust it synchronously and yield
            // once.
            if (UseUnityCoroutines)
                yield return GameController.StartCoroutine(dealDamage);
            else
            {
                GameController.ExhaustCoroutine(dealDamage);
                yield return null;
            }
        }
    }
}
