/*
 * Makes a card with no play effect whose power draws three cards and then destroys the card
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class GlacialStructureCardController : CardController
	{
		public GlacialStructureCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
            yield return null;
		}

        public override IEnumerator UsePower(int index = 0)
        {
            // The draw runs before the card destroys itself, in both the Unity and synchronous
            // branches.
            IEnumerator drawE = DrawCards(HeroTurnTakerController, 3, false,false,null,true);

            IEnumerator destroyE = DestroyCard(Card, false);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(drawE);
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(drawE);
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
        }
	}
}
