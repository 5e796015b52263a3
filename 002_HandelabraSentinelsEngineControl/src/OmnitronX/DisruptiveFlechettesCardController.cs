/*
 * Playing this card destroys two ongoing cards chosen by the decision maker. Then the character
 * card deals 2 projectile damage to the non-hero targets the filter admits.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class DisruptiveFlechettesCardController : CardController
    {
        public DisruptiveFlechettesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The criteria checks only IsOngoing, so hero and non-hero ongoings are both eligible.
            // The destruction cannot be declined.
            IEnumerator coroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing"), 2, optional: false, 0, null, null);
            // This step is only driven after the destruction has been run through.
            IEnumerator coroutine2 = DealDamage(CharacterCard, (Card c) => !c.IsHero, 2, DamageType.Projectile);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
            }
            yield break;
        }

    }
}
