/*
 * Adds a standing +1 to cold damage whose source is this deck's character card, while this card's
 * trigger is active; damage of other types, or from other sources, is left unchanged, and playing
 * it does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class FocusedAperturesCardController : CardController
	{
		public FocusedAperturesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
            // Increase cold damage dealt by this villain target by 1.
			AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource == this.CharacterCard
                                   && dealDamage.DamageType == DamageType.Cold, 1);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}
	}
}
