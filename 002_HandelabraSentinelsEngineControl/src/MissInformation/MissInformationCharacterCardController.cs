using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
	public class MissInformationCharacterCardController : VillainCharacterCardController
	{
		public MissInformationCharacterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			// The clue count has an always-true condition, so it shows on both sides; only the
			// diversion count is hidden once flipped.
			SpecialString specialString = SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsClue, "clue", true), () => true);
			specialString = SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsDiversion, "diversion", true));
			specialString.Condition = () => !Card.IsFlipped;

			// Damage taken is shown only after the flip, when damage to this card triggers
			// counter-damage.
			specialString = SpecialStringMaker.ShowDamageTaken(this.Card);
			specialString.Condition = () => Card.IsFlipped;
		}

		public override void AddSideTriggers()
		{
			// Triggers are chosen per side, so this method must run again after a flip for the
			// back-side triggers to apply.
			if (!Card.IsFlipped)
			{
				//Start of Turn if there are ≥ H−1 Clue cards in play, flip this card.
				SideTriggers.Add(AddStartOfTurnTrigger(TurnTaker, FlipIfTooManyClueCardsResponse, TriggerType.FlipCard));

				//At the End of This Turn, destroy 1 Ongoing or Equipment card in play. If a card is destroyed this way, this card deals the hero with the highest HP 2 Sonic damage.
				SideTriggers.Add(AddEndOfTurnTrigger(TurnTaker, DestroyOngoingOrEquipmentCardsResponse, new TriggerType[] { TriggerType.PlayCard, TriggerType.DealDamage }));

				// Advanced mode only: each hit on a hero target gets +1 while this side is up.
				if (GameController.Game.IsAdvanced)
				{
					SideTriggers.Add(AddIncreaseDamageTrigger((DealDamageAction dd) => dd.Target.IsHero, 1));
				}
			}
			else
			{
				//Start of Turn: Destroy 1 Clue card.
				SideTriggers.Add(AddStartOfTurnTrigger(TurnTaker, DestroyClueCardResponse, TriggerType.DestroyCard));

				//Whenever a hero card deals damage to this card, this card deals that card 1 Psychic damage.
				SideTriggers.Add(AddCounterDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsHero && dd.Target == this.CharacterCard, Card, 1, H - 2, DamageType.Psychic, null, true));

				//At the End of This Turn, this card deals the hero with the lowest HP 2 Psychic damage
				SideTriggers.Add(AddDealDamageAtEndOfTurnTrigger(TurnTaker, this.CharacterCard, c => c.IsHero, TargetType.LowestHP, 2, DamageType.Psychic, false, false, 1, H - 2));

				if (GameController.Game.IsAdvanced)
				{
					// Advanced mode only: damage dealt to this card is reduced by 2 after the
					// flip.
					SideTriggers.Add(AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.Card, amount: 2));
				}
			}
			// Added on both sides, so destroying this card defeats the villain whichever face is
			// up.
			AddDefeatedIfDestroyedTriggers(false);
		}

		private IEnumerator FlipIfTooManyClueCardsResponse(PhaseChangeAction phaseChange)
		{
			// Clues under other cards are not counted. Example: with H = 4, three clues in play
			// flip the card.
			int cluesInPlay = FindCardsWhere((Card c) => c.IsClue && c.IsInPlayAndNotUnderCard).Count();

			if (cluesInPlay >= H - 1)
			{
				IEnumerator coroutine = FlipCard(this);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
				}
			}
		}

		private IEnumerator DestroyOngoingOrEquipmentCardsResponse(PhaseChangeAction phaseChange)
		{
			// The end-of-turn destroy happens only while at least one diversion is in play; with
			// none, only a message is sent.
			int diversionsInPlay = FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsDiversion).Count();

			if (diversionsInPlay > 0)
			{
				// Only hero-owned Ongoing or Equipment cards qualify, whatever the text above
				// says.
				LinqCardCriteria criteria = new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment", true);

				List<DestroyCardAction> storedResults = new List<DestroyCardAction>();

				//At the End of This Turn, destroy 1 Ongoing or Equipment card in play.
				IEnumerator coroutine = SelectAndDestroyCard(DecisionMaker, criteria, false, storedResults);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
				}

				//If a card is destroyed this way, this card deals the hero with the highest HP 2 Sonic damage.
				if (DidDestroyCard(storedResults))
				{
					// Runs only if the selection actually destroyed a card, so declining or having
					// no valid card causes no damage.
					coroutine = DealDamageToHighestHP(Card, 1, (Card c) => c.IsHero, (Card c) => 2, DamageType.Sonic);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
					}
				}
			}
			else
			{
				IEnumerator coroutine = SendMessage("There are no clue cards in play for " + Card.Title + " to destroy.");
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
				}
			}
		}

		private IEnumerator DestroyClueCardResponse(PhaseChangeAction phaseChange)
		{
			// Checked first so that an empty board yields a message instead of an empty selection.
			if (FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsClue).Count() > 0)
			{
					//Destroy 1 clue card
					List<DestroyCardAction> storedResults = new List<DestroyCardAction>();

					IEnumerator coroutine = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsClue, "clue", true), false, storedResults);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
					}
		
					// The self-damage is tied to a successful destroy, so no clue destroyed means
					// no damage.
					if (DidDestroyCard(storedResults))
					{
						//Each hero target deals itself 2 Sonic damage.
						coroutine = DealDamageToSelf((Card c) => c.IsHero, 2, DamageType.Sonic);
						if (UseUnityCoroutines)
						{
							yield return GameController.StartCoroutine(coroutine);
						}
						else
						{
							GameController.ExhaustCoroutine(coroutine);
						}
					}
			}
			else
			{
				IEnumerator coroutine = SendMessage("There are no clue cards in play for " + Card.Title + " to destroy.");
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
				}
			}
		}

		public override IEnumerator AfterFlipCardImmediateResponse()
		{
			// The base flip response runs before the HP change, so the maximum HP is set on the
			// already-flipped card.
			IEnumerator coroutine = base.AfterFlipCardImmediateResponse();
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
			}

			// The flipped HP comes from the card definition, and .Value throws if it is unset;
			// true also resets current HP to the new maximum.
			coroutine = ChangeMaximumHP(Card, Card.Definition.FlippedHitPoints.Value, true);
		    if (UseUnityCoroutines)
		    {
		        yield return GameController.StartCoroutine(coroutine);
		    }
		    else
		    {
		        GameController.ExhaustCoroutine(coroutine);
		    }
		}
	}
}
