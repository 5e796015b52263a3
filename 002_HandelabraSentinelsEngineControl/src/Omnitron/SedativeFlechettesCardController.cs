/*
 * When played, has the villain character card deal each hero target H+1 projectile damage, then
 * destroys hero ongoing cards.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class SedativeFlechettesCardController : CardController
    {
        public SedativeFlechettesCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            //The villain Character Card deals each hero target H+1 projectile damage.
            if (CharacterCard.IsInPlayAndNotUnderCard)
            {
                // H is read from the game at play time; with 4 heroes each hero target takes 5
                // damage.
                IEnumerator damage = DealDamage(CharacterCard, c => c.IsHero, GameController.Game.H + 1, DamageType.Projectile);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(damage);
                }
                else
                {
                    GameController.ExhaustCoroutine(damage);
                    yield return null;
                }
            }

            //Destroy hero ongoing cards.
            IEnumerator destroy = DestroyCards(DecisionMaker, c => c.IsHero && c.IsOngoing);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroy);
            }
            else
            {
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
        }
    }
}
