using System;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	// 1 Ongoing
	// Whenever a hero deals damage or would deal damage, it is fire damage.
	// Increase all fire damage by 1.
    public class ImbuedFireCardController : CardController
    {
		public ImbuedFireCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override void AddTriggers()
        {
		    // Increase all fire damage by 1.
			AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageType == DamageType.Fire, 1);

			// Whenever a hero deals damage or would deal damage, it is fire damage.
			AddChangeDamageTypeTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource.IsHero, DamageType.Fire);
		}

        public override IEnumerator Play()
		{
		    // 1 Ongoing
		    yield return null;
		}

		public override IEnumerator UsePower(int index = 0)
		{
			// Destroy this card.
			IEnumerator destroyE = DestroyCard(this.Card);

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
