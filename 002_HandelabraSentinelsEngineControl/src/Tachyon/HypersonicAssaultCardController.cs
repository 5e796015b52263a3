using System;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	// Deal each non-hero target 1 sonic damage.
	// Non-hero targets dealt damage cannot deal damage until the start of your next turn.
    public class HypersonicAssaultCardController : CardController
    {
		public HypersonicAssaultCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override IEnumerator Play()
		{
			IEnumerator dealDamageE = DealDamage(this.CharacterCard, (Card card) => !card.IsHero, 1, DamageType.Sonic, false, false, null, null, new Func<DealDamageAction, IEnumerator>(TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse));

			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
		}
	}
}
