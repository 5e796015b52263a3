/*
 * One-shot that has the hero character hit three targets in turn for 4, 3 and 2 lightning damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	public class ChainLightningCardController : CardController
	{
		public ChainLightningCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// {Tempest} deals a target 4 Lightning damage.
			List<SelectCardDecision> targets = new List<SelectCardDecision>();
			// The targets list collects every selection decision. The second and third calls read
			// it through filters that run when each selection happens, so a target already picked
			// by an earlier call cannot be picked again.
			IEnumerator firstDamage = SelectTargetAndDealDamage(CharacterCard, 4, DamageType.Lightning,
			false, false, null, targets);

			//Then it deals 3 Lightning damage to a second target 
			//and 2 Lightning damage to a third target.

			IEnumerator secondDamage = SelectTargetAndDealDamage(CharacterCard, 3, DamageType.Lightning,
			true, false, c => !targets.Select(d => d.SelectedCard).Contains(c), targets);

			IEnumerator thirdDamage = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Lightning,			
			true, false, c => !targets.Select(d => d.SelectedCard).Contains(c), targets);

			// The order matters: each call must finish before the next starts, or its pick would
			// not yet be in targets.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(firstDamage);
				yield return GameController.StartCoroutine(secondDamage);
				yield return GameController.StartCoroutine(thirdDamage);
			}
			else
			{
				GameController.ExhaustCoroutine(firstDamage);
				GameController.ExhaustCoroutine(secondDamage);
				GameController.ExhaustCoroutine(thirdDamage);
				yield return null;
			}

		}
	}
}
