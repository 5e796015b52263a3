/*
 * Serves as the base for distortion cards. When a distortion enters play, it destroys every other
 * distortion card in play, so at most one remains. Subclasses that override Play call base.Play
 * first to keep this rule.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public abstract class DistortionCardController : CardController
    {
        public DistortionCardController(Card card, TurnTakerController turnTakerController) : base(card,turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            //when this card enters play, destroy all other distortions
            IEnumerator coroutine = base.DestroyCards(base.DecisionMaker, (Card c) => c.IsDistortion && c != base.Card);
            // Both branches run the same destroy coroutine. UseUnityCoroutines only selects how it
            // is driven, and the same pattern repeats in every controller here.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
            yield break;
        }
    }
}
