/*
 * Defines the character card's active power and its three incapacitated abilities. The power
 * trades 2 infernal self-damage for two card draws, in that order. Each incapacitated ability is
 * picked by index and hands its choice to an engine selection helper on behalf of this hero's turn
 * taker controller.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
	public class NightMistCharacterCardController : HeroCharacterCardController
	{
		public NightMistCharacterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		//	{Nightmist} deals themselves 2 {InfernalDamage}.
		//	Draw 2 cards.
		public override IEnumerator UsePower(int index = 0)
		{
			// Card is both source and target, so this character damages itself.
			IEnumerator coroutine = this.DealDamage(Card, Card, 2, DamageType.Infernal);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			coroutine = DrawCards(HeroTurnTakerController, 2);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
		}

		//	One hero regains 1 HP.
		//	One player may play a card.
		//	Destroy an ongoing card.
		public override IEnumerator UseIncapacitatedAbility(int index)
		{
			// Indexes 0 to 2 map to the three abilities; any other index falls to default and does
			// nothing.
			switch (index)
			{
				case 0:
					// The coroutine variable declared here is scoped to the whole switch block, so
					// cases 1 and 2 assign it without declaring it; moving or removing this
					// declaration breaks them. The filter limits healing to hero character cards.
					IEnumerator coroutine = this.SelectAndGainHP(this.HeroTurnTakerController, 1, false, (Card c) => c.IsHero && c.IsCharacter, 1);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}

					break;
				case 1:
					coroutine = this.SelectHeroToPlayCard(this.HeroTurnTakerController, false, true);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}

					break;
				case 2:
					coroutine = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing"));
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}

					break;
				default:
					break;
			}

			yield break;
		}	
	}
}
