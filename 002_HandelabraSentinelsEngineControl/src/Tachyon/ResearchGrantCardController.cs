/*
 * Card whose play does nothing; its power draws two cards for this hero and then has the player
 * discard one.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class ResearchGrantCardController : CardController
    {
        public ResearchGrantCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Drawing first lets the discard pick among the new cards as well.
            IEnumerator drawCardsE = DrawCards(this.HeroTurnTakerController, 2);
            // The same hero is reached here through TurnTakerController.ToHero() rather than
            // HeroTurnTakerController.
            IEnumerator discardCardE = SelectAndDiscardCards(this.TurnTakerController.ToHero(), 1);
            // Under Unity both steps are yielded in order; otherwise both run synchronously, then
            // a single null is yielded.
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(drawCardsE);
                yield return this.GameController.StartCoroutine(discardCardE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(drawCardsE);
                this.GameController.ExhaustCoroutine(discardCardE);
                yield return null;
            }
            yield break;
        }
    }
}
