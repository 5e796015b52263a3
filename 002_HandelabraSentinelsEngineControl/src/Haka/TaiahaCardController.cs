/*
 * Playing the card does nothing. Its power has Haka's character card deal 3 melee damage to chosen
 * targets, with 2 passed as the target count.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class TaiahaCardController : CardController
    {
        public TaiahaCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // As in the single-target call on Elbow Smash, 3 is the damage amount. The trailing 2
            // is the extra argument that SelectTargetsAndDealDamage takes.
            IEnumerator dealDamageE = SelectTargetsAndDealDamage(CharacterCard, 3, DamageType.Melee, 2);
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
