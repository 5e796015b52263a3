using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    /// <summary>
    /// Hero one-shot card: when played, the hero player picks environment cards and destroys them.
    /// </summary>
    public class FlashFloodCardController : CardController
    {
        public FlashFloodCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Two environment cards are destroyed. The "environment" label and the cards suffix
            // only affect the wording of the selection prompt.
            IEnumerator destroy = SelectAndDestroyCards(HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment", useCardsSuffix: true, useCardsPrefix: false), 2);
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
