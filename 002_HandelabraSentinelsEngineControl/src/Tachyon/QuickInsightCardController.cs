using System;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	// Draw 3 cards, then discard 2.
    public class QuickInsightCardController : CardController
    {
		public QuickInsightCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override IEnumerator Play()
		{
		    // Draw 3 cards, then discard 2.
			IEnumerator drawE = DrawCards(this.HeroTurnTakerController, 3);
			
			IEnumerator discardE = SelectAndDiscardCards(this.HeroTurnTakerController, 2, false);
			
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(drawE);
				yield return base.GameController.StartCoroutine(discardE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(drawE);
				base.GameController.ExhaustCoroutine(discardE);
				yield return null;
			}
		}
	}
}
