using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class RunAndGunCardController : CardController
    {
        public RunAndGunCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Ambuscade deals the hero target with the highest HP 2 projectile damage.
            IEnumerator dealDamage = DealDamageToHighestHP(CharacterCard, 1, (Card c) => c.IsHero, 2, DamageType.Projectile);

            // Shuffle all cards in the villain trash back into the villain deck.
            IEnumerator shuffle = ShuffleTrashIntoDeck(TurnTaker);

            // Play the top card of the villain deck.
            IEnumerator playTopCard = PlayTheTopCardOfTheVillainDeckResponse();

            // The damage resolves before the reshuffle and the play, so nothing drawn here can
            // affect it. Ambuscade is the source, so Charged Attacks raises the hit to 3.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamage);
                yield return GameController.StartCoroutine(shuffle);
                yield return GameController.StartCoroutine(playTopCard);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamage);
                GameController.ExhaustCoroutine(shuffle);
                GameController.ExhaustCoroutine(playTopCard);
                yield return null;
            }
        }
    }
}
