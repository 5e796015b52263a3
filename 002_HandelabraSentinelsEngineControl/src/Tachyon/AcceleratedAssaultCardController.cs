using System;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	// Deal each non-hero target 1 melee damage.
    public class AcceleratedAssaultCardController : CardController
    {
		public AcceleratedAssaultCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override IEnumerator Play()
		{
			IEnumerator damageE = DealDamage(this.CharacterCard, (Card card) => !card.IsHero, 1, DamageType.Melee);

			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(damageE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(damageE);
				yield return null;
			}
		}
	}
}
