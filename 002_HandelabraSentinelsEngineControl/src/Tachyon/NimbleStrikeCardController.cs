using System;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	// One target deal 1 melee damage.
	// Draw a card.
    public class NimbleStrikeCardController : CardController
    {
		public NimbleStrikeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override IEnumerator Play()
		{
		    // One target deals 1 melee damage.
			IEnumerator damageE = SelectTargetAndDealDamage(this.CharacterCard, 1, DamageType.Melee);
		    // Draw a card.
			IEnumerator drawE = DrawCard();
			
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(damageE);
				yield return base.GameController.StartCoroutine(drawE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(damageE);
				base.GameController.ExhaustCoroutine(drawE);
				yield return null;
			}
		}
	}
}
