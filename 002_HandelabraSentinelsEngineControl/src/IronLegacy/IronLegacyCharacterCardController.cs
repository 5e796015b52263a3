/*
 * Drives a two-sided villain character card. AddSideTriggers registers a different set of triggers
 * for each side, and the start-of-turn flip triggers switch sides based on the card's hit points.
 * On the flipped side of an advanced game, the first damage aimed at the card each turn is
 * redirected to the hero target with the highest HP. A per-turn card property records that this
 * redirect has been used; the redirect trigger's criterion and the constructor's status text both
 * read it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
    public class IronLegacyCharacterCardController : VillainCharacterCardController
    {
        // Variables
        private const string WouldBeDealtDamage = "IronLegacyWouldBeDealtDamage";

		public IronLegacyCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
			// The status text picks its message from the same per-turn flag, so it switches to the
			// "can no longer" wording as soon as a redirect has happened this turn.
			SpecialString redirectStatus = SpecialStringMaker.ShowIfElseSpecialString(() => HasBeenSetToTrueThisTurn(WouldBeDealtDamage), () => Card.Title + " can no longer redirect damage this turn.", () => Card.Title + " has not yet redirected damage this turn.");
			// Shown only on the flipped side of an advanced game, which is the only case where the
			// redirect trigger is registered.
			redirectStatus.Condition = () => Card.IsFlipped && IsGameAdvanced;
        }
		
		public override void AddSideTriggers()
        {
            // The two flip thresholds differ: the card flips at 20 HP or less but flips back only
            // at 25 or more. A flipped card at 22 HP therefore stays flipped.
            if (!Card.IsFlipped)
            {
                // Flip at the start of the turn when at 20 or fewer HP
                AddSideTrigger(AddStartOfTurnTrigger(TurnTaker, 
                        (p) => FlipThisCharacterCardResponse(p),
                        TriggerType.FlipCard, 
                        (p) => CharacterCard.HitPoints.Value <= 20));

                // Immune to damage from environment cards
                AddSideTrigger(AddImmuneToDamageTrigger(dd => dd.Target == CharacterCard && dd.DamageSource.IsEnvironment));

                // 3 melee damage to all heroes
                AddSideTrigger(AddEndOfTurnTrigger(TurnTaker, p => DealDamage(CharacterCard, c => c.IsHero, 3, DamageType.Melee), TriggerType.DealDamage));

                if (GameController.Game.IsAdvanced)
                {
                    // On the advanced front side, no damage from this character card can be
                    // reduced, including its end-of-turn 3 melee.
                    AddSideTrigger(AddMakeDamageIrreducibleTrigger(dd => dd.DamageSource == CharacterCard));
                }

            }
            else
            {
                // Flip back at the start of the turn when at 25 or more HP
                AddSideTrigger(AddStartOfTurnTrigger(TurnTaker, 
                        (p) => FlipThisCharacterCardResponse(p),
                        TriggerType.FlipCard, 
                        (p) => CharacterCard.HitPoints >= 25));

                // Reduce damage dealt to this card by 1
                AddSideTrigger(AddReduceDamageTrigger(dd => dd.Target == CharacterCard, 1));

                // Deal the hero target with the lowest HP H - 1 melee damage, then regain H + 1 HP.
                AddSideTrigger(AddEndOfTurnTrigger(TurnTaker,
                        (p) => DealDamageToLowestResponse(p),
                        TriggerType.DealDamage));

                // Advanced - Once per turn, redirect damage that would be dealt to this card to the hero target with the highest HP.
                if (GameController.Game.IsAdvanced)
                {
                    // The criterion checks the flag before the response runs, so once
                    // RedirectDamageResponse sets it, later damage to the card this turn is no
                    // longer caught.
                    AddSideTrigger(AddTrigger<DealDamageAction>(
                        (dd) => dd.Target == CharacterCard && !HasBeenSetToTrueThisTurn(WouldBeDealtDamage), 
                        (dd) => RedirectDamageResponse(dd),
                        TriggerType.RedirectDamage, 
                        TriggerTiming.Before, 
                        ActionDescription.Unspecified));
                          
                }
            }

			// Registered after the branch, so both sides get it.
			AddDefeatedIfDestroyedTriggers(false);
		}

        /// <summary>
        /// Both coroutines are built before either runs, and the damage resolves fully before the
        /// heal. With H = 4, the lowest-HP hero target takes 3 melee and the card regains 5 HP.
        /// </summary>
        private IEnumerator DealDamageToLowestResponse(PhaseChangeAction p)
        {
            IEnumerator coroutine = DealDamageToLowestHP(CharacterCard, 1, (Card c) => c.IsHero, H - 1, DamageType.Melee);
            IEnumerator coroutine2 = GainHP(CharacterCard, H + 1);

            // In Unity mode each coroutine is yielded in turn; otherwise both run to completion
            // synchronously and a single null is yielded.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
                yield return GameController.StartCoroutine(coroutine2);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
        }

        /// <summary>
        /// Runs before the damage resolves. It sets the flag first, so the once-per-turn use is
        /// spent even when no hero target is found and the damage stays on this card.
        /// </summary>
        private IEnumerator RedirectDamageResponse(DealDamageAction dd)
        {
            // "Once per turn" handling
            SetCardPropertyToTrueIfRealAction(WouldBeDealtDamage);

            // Find the hero target with the highest HP
            List<Card> storedResults = new List<Card>();
            // FindTargetWithHighestHitPoints fills storedResults with up to one card, and only the
            // first entry is used.
            IEnumerator coroutine = FindTargetWithHighestHitPoints(1, (Card c) => c.IsHero, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // FirstOrDefault gives null on an empty list; in that case no redirect happens and the
            // damage stays aimed at this card.
            Card highest = storedResults.FirstOrDefault();
            if (highest != null)
            {
                coroutine = RedirectDamage(dd, highest, false);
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

        }

   
    }

}
