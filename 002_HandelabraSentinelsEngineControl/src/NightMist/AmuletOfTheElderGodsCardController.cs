/*
 * Lets the hero's character card redirect incoming damage once per turn, at the cost of two
 * discards, with a per-turn card property as the used flag. The damage trigger checks that flag
 * and sets it. Play also sets it when the character was already damaged this turn, so entering
 * play after a hit gives no fresh use. The constructor's special strings report whether this
 * turn's use is spent and whether the hand holds fewer than two cards.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
    public class AmuletOfTheElderGodsCardController : CardController
    {
        public AmuletOfTheElderGodsCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            SpecialString specialString = this.SpecialStringMaker.ShowIfElseSpecialString(() => base.HasBeenSetToTrueThisTurn(WouldBeDealtDamage), () => base.Card.Title + " can no longer be used this turn.", () => base.Card.Title + " has not yet been used this turn.");
            specialString.Condition = (() => base.Card.IsInPlayAndNotUnderCard);
            specialString = base.SpecialStringMaker.ShowSpecialString(() => this.TurnTaker.Name + " does not have at least 2 cards in hand.", null, null);
            specialString.Condition = (() => this.TurnTaker.ToHero().Hand.Cards.Count<Card>() < 2);
        }

        public override IEnumerator Play()
        {
            // If the character card has already taken damage this turn, the flag is marked spent,
            // so the trigger stays off for the rest of the turn.
            if (HasBeenDealtDamageThisTurn(CharacterCard))
	        {
		        SetCardPropertyToTrueIfRealAction(WouldBeDealtDamage);
	        }
            yield return null;
        }

        // Whenever Night Mist would be dealt damage, if {NightMist} has not yet been dealt damage this turn she may
        // discard 2 cards to redirect that damage to any target.
        public override void AddTriggers()
        {
            // Fires before damage to the character only while the flag is unset and the hand is
            // not empty; a single card is enough to fire it, but the redirect still needs two
            // discards.
            this.AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.Target == CharacterCard && !HasBeenSetToTrueThisTurn(WouldBeDealtDamage) && HeroTurnTaker.Hand.HasCards, new Func<DealDamageAction, IEnumerator>(this.DiscardAndRedirectResponse), new TriggerType[] {TriggerType.DiscardCard, TriggerType.RedirectDamage }, TriggerTiming.Before, null, false, true, null);
        }

        /// <summary>
        /// Key of the per-turn card property that Play, the trigger condition and the response all
        /// read or set.
        /// </summary>
        private const string WouldBeDealtDamage = "NightMistWouldBeDealtDamage";

        private IEnumerator DiscardAndRedirectResponse(DealDamageAction dd)
        {
            // The flag is set before the discard choice, so this turn's chance is used up even if
            // fewer than two cards end up discarded.
            SetCardPropertyToTrueIfRealAction(WouldBeDealtDamage);
            if (HeroTurnTaker.Hand.HasCards)
            {
                List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                IEnumerator coroutine = SelectAndDiscardCards(this.HeroTurnTakerController, 2, true, null, storedResults, false, dd);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                // With fewer than two cards discarded, the damage reaches the character unchanged.
                if (DidDiscardCards(storedResults, 2)) // if they complied/only discarded if they would be able to redirect
                {
                    coroutine = SelectTargetAndRedirectDamage(dd);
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
}
