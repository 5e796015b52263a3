/*
 * Playing the card does nothing. Its power has Haka's character card deal 2 melee damage to one
 * chosen target and then draws one card for Haka's hero turn taker.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class MereCardController : CardController
    {
        public MereCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The damage coroutine finishes before the draw coroutine is even created, so the draw
            // always follows the damage in both modes.
            IEnumerator dealDamageE = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Melee);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
            {
                IEnumerator drawE = DrawCard(HeroTurnTakerController.HeroTurnTaker);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(drawE);
                }
                else
                {
                    GameController.ExhaustCoroutine(drawE);
                    yield return null;
                }
            }
        }
    }
}
