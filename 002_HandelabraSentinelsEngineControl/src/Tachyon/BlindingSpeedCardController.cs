using System;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	// Destroy an environment or ongoing card.
    public class BlindingSpeedCardController : CardController
    {
		public BlindingSpeedCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override IEnumerator Play()
		{
			IEnumerator destroyE = SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsEnvironment || c.IsOngoing, "environment or ongoing"));
			
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(destroyE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(destroyE);
				yield return null;
			}
		}
	}
}
