using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Controller.PlagueRat;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
	public class PlagueRatCharacterCardController : VillainCharacterCardController
	{
		public PlagueRatCharacterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
            this.SpecialStringMaker.ShowListOfCards(new LinqCardCriteria(this.infectedHeroes, "infected hero", true, false), () => true);
		}

		/// <summary>
		/// Powers are removed from the list first and added back only on the flipped side, so every
		/// flip leaves exactly one registration state.
		/// </summary>
		public override void AddSideTriggers()
		{
            // This card only contributes powers while flipped.
            this.GameController.RemoveCardControllerFromList(CardControllerListType.AddsPowers, this);

            // Front side: flips when every active hero is infected; with no active heroes, All()
            // is true, so it flips anyway.
            if (!this.Card.IsFlipped)
            {
                // At the START of the villain turn, if all heroes are Infected, flip The Rat Fiend.
                this.AddSideTrigger(this.AddTrigger<PhaseChangeAction>((PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker == this.TurnTaker && this.FindCardsWhere((Card c) => c.IsHero && c.IsCharacter && !c.Owner.ToHero().IsIncapacitatedOrOutOfGame).All((Card c) => c.IsInfected), (PhaseChangeAction p) => this.FlipCard(this), TriggerType.FlipCard, TriggerTiming.After));

                // When an Infection card is destroyed, The Rat Fiend deals {H} toxic damage to each hero.
                this.AddSideTrigger(this.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.Identifier == "Infection" && d.WasCardDestroyed, (DestroyCardAction d) => DealDamage(base.CharacterCard, (Card c) => c.IsHero, H, DamageType.Toxic), TriggerType.DealDamage, TriggerTiming.After));

                // In advanced mode, damage from this card or any infected source is increased by 1
                // while unflipped.
                if (this.GameController.Game.IsAdvanced)
                {
                    // While not flipped: Whenever the Rat Fiend or an Infected hero deals damage, increase that damage by 1.
                    this.AddSideTrigger(this.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard || dd.DamageSource.IsInfected, 1));
                }
            }
			else
			{
                // While flipped: infected heroes gain the powers provided by this card.
                this.GameController.AddCardControllerToList(CardControllerListType.AddsPowers, this);

                // While flipped: at the start of its turn, The Rat Fiend deals 2 toxic damage to each Infected hero, then flips if any hero is not infected.
                this.AddSideTrigger(this.AddStartOfTurnTrigger(this.TurnTaker, this.DealDamageThenFlipResponse, new TriggerType[2]
                {
                    TriggerType.DealDamage,
                    TriggerType.FlipCard
                }));

                // Heals 2 × H; with H = 4 that is 8 HP at each start of turn.
                if (this.GameController.Game.IsAdvanced)
                {
                    // While flipped, in advanced mode: at the start of its turn, The Rat Fiend regains 2 x {H} HP.
                    this.AddSideTrigger(this.AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.GainHP(base.CharacterCard, H * 2), TriggerType.GainHP));
                }
            }
            // At the end of the villain turn, The Rat Fiend deals 1 melee damage to each hero. (both sides)
            this.AddSideTrigger(base.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => DealDamage(base.CharacterCard, (Card c) => c.IsHero, 1, DamageType.Melee, isIrreducible: true), TriggerType.DealDamage));

            this.AddDefeatedIfDestroyedTriggers();
		}

        /// <summary>
        /// Damage resolves fully before the flip check, so heroes that drop out from this damage
        /// are left out of the "not infected" test.
        /// </summary>
        private IEnumerator DealDamageThenFlipResponse(PhaseChangeAction action)
        {
            // The Rat Fiend deals 2 toxic damage to each Infected hero,
            var responses = this.DealDamage(base.CharacterCard, (Card c) => this.infectedHeroes(c), 2, DamageType.Toxic);
            // Each step is either handed to Unity or exhausted in place; in both branches it
            // finishes before the next step starts.
            if (base.UseUnityCoroutines)
            {
                yield return  base.GameController.StartCoroutine(responses);
            }
            else
            {
                base.GameController.ExhaustCoroutine(responses);
                yield return null;
            }

            // then flips if any active hero is not infected.
            if ( this.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsHero && c.IsCharacter && !c.Owner.ToHero().IsIncapacitatedOrOutOfGame).Any((Card c) => !c.IsInfected) )
            {
                responses = FlipCard(this);
				if (base.UseUnityCoroutines)
                {
						yield return  base.GameController.StartCoroutine(responses);
                }
                else
                {
						base.GameController.ExhaustCoroutine(responses);
						yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// Only infected, active hero character controllers get the two powers; every other
        /// controller gets null, not an empty list.
        /// </summary>
        public override IEnumerable<Power> ContributePowersToCardController(CardController cardController)
        {
            if (cardController.HeroTurnTakerController != null && cardController.Card.IsHero && cardController.Card.IsCharacter && !cardController.Card.Owner.ToHero().IsIncapacitatedOrOutOfGame && cardController.Card.IsInfected && cardController.CharacterCard != null)
            {
                // Your hero deals a hero target 3 toxic damage, then regains 3 HP.
                Power power = new Power(cardController.HeroTurnTakerController, cardController, "Your hero deals a hero target 3 toxic damage. Your hero regains 3 HP.", this.DealDamageAndGainHPResponse(cardController.CharacterCardController), 0, GetCardSource());
                
                // Your hero deals themself {H} toxic damage, then destroys a card named Infection.
                Power power2 = new Power(cardController.HeroTurnTakerController, cardController, "Your hero deals themself {H} toxic damage. Destroy a card named Infection.", this.DealDamageToSelfAndDestroyCardResponse(cardController.CharacterCardController), 1, GetCardSource());
                // The trailing 0 and 1 are the power indices, which keep the two powers apart on
                // the same hero.
                return new Power[2] { power, power2 };
            }
            return null;
        }

        private IEnumerator DealDamageAndGainHPResponse(CardController characterCard )
        {
			// Both coroutines are built before either runs; the heal runs after the damage, even
			// if the hero took damage from its own pick.
			var harmResponses = this.SelectTargetAndDealDamage(characterCard.Card, 3, DamageType.Toxic, isOptional: false, isIrreducible: false, (Card c) => c.IsHero);
			var healResponses =  this.GainHP(characterCard.Card, 3);
			if (base.UseUnityCoroutines)
			{
				yield return  base.GameController.StartCoroutine(harmResponses);
				yield return  base.GameController.StartCoroutine(healResponses);
			}
			else
			{
				base.GameController.ExhaustCoroutine(harmResponses);
                base.GameController.ExhaustCoroutine(healResponses);
                yield return null;
			}
			yield break;
        }

        private IEnumerator  DealDamageToSelfAndDestroyCardResponse( CardController characterCard)
        {
			// With H = 4, the hero deals itself 4 toxic damage before picking an Infection card to
			// destroy.
			var harmResponses = DealDamage(characterCard.Card, characterCard.Card, H, DamageType.Toxic);
			var destroyCardResponses =  this.SelectAndDestroyCard(characterCard.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.Title == "Infection", "Infection"), false);
			if (base.UseUnityCoroutines)
			{
				yield return  base.GameController.StartCoroutine(harmResponses);
				yield return  base.GameController.StartCoroutine(destroyCardResponses);
			}
			else
			{
				base.GameController.ExhaustCoroutine(harmResponses);
                base.GameController.ExhaustCoroutine(destroyCardResponses);
                yield return null;
			}
            yield break;
        }

        /// <summary>
        /// Unlike the other checks, this one skips the incapacitated test, so an incapacitated but
        /// infected hero still counts here.
        /// </summary>
        private Func<Card, bool> infectedHeroes = (Card c) => c.IsHero && c.IsCharacter && c.IsInfected;
    }
}
