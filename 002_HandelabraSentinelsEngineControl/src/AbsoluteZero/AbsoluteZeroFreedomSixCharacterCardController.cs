/*
 * Gives the Freedom Six version of Absolute Zero three incapacitated abilities and a power. Each
 * one drives a base-controller coroutine through the same branch: StartCoroutine when
 * UseUnityCoroutines is set, and otherwise ExhaustCoroutine followed by a yielded null. The second
 * ability reads a card from a decision list, after the selection coroutine has filled it, and then
 * damages that card. The third ability queues two separate status effects. Both last until the
 * start of this hero's next turn.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
    public class AbsoluteZeroFreedomSixCharacterCardController : HeroCharacterCardController
    {
        public AbsoluteZeroFreedomSixCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Uses the ability given by index 0, 1 or 2. Any other index matches no case, and the
        /// method ends without yielding.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch(index)
            {
                case 0:
                    //One hero may draw a card now.
                    IEnumerator drawCardE = SelectHeroToDrawCard(this.HeroTurnTakerController, false, true, false, null, null, null);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(drawCardE);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(drawCardE);
                        yield return null;
                    }
                    break;
                case 1:
                    {
                        //One target deals itself 1 cold damage.
                        IEnumerable<Card> choices = base.GameController.FindCardsWhere((Card c) => c.IsInPlay && c.IsTarget, true);
                        List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                        // The chosen card is appended to storedResults, so it is available only
                        // after selectE has run.
                        IEnumerator selectE = base.SelectCard(this.HeroTurnTakerController, SelectionType.SelectTarget, choices, storedResults);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(selectE);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(selectE);
                            yield return null;
                        }
                        // FirstOrDefault gives null when no decision was stored. Unlike other
                        // powers here, this line does not filter on Completed.
                        Card target = storedResults.Select(d => d.SelectedCard).FirstOrDefault();
                        // With no target chosen, the damage step is skipped and nothing else
                        // happens in this case.
                        if (target != null)
                        {
                            // The target is both source and target of the damage, so it damages
                            // itself. Example: a chosen villain takes 1 cold damage dealt by that
                            // villain.
                            IEnumerator damageE = base.DealDamage(target, target, 1, DamageType.Cold);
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
                        break;
                    }
                case 2:
                    {
                        //Until the start of your next turn, the environment cannot play cards and phase actions are prevented.
                        CannotPlayCardsStatusEffect noPlay = new CannotPlayCardsStatusEffect();
                        // Limits the no-play effect to the environment turn taker. Other turn
                        // takers can still play cards.
                        noPlay.TurnTakerCriteria.IsEnvironment = true;
                        // Ties the effect's expiry to this hero's TurnTaker, so it ends at the
                        // start of that turn taker's next turn.
                        noPlay.UntilStartOfNextTurn(TurnTaker);
                        IEnumerator applyE = AddStatusEffect(noPlay);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(applyE);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(applyE);
                            yield return null;
                        }

                        // Phase-action prevention is a second, separate effect. It sets no
                        // turn-taker criteria here and is added only after the first effect has
                        // been applied.
                        PreventPhaseActionStatusEffect prevent = new PreventPhaseActionStatusEffect();
                        prevent.UntilStartOfNextTurn(TurnTaker);
                        applyE = AddStatusEffect(prevent);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(applyE);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(applyE);
                            yield return null;
                        }
                        yield break;
                    }
            }
        }

        public override IEnumerator UsePower(int index = 0)
        {
            //{AbsoluteZeroFreedomSix} deals 2 cold damage to a non-hero target.
            IEnumerator dealDamageE = SelectTargetAndDealDamage(Card, 2, DamageType.Cold, false, false, (Card c) => !c.IsHero);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
            yield return null;
            yield break;
        }
    }
}
