/*
 * Implements a power that discards a plating card from hand and, if that succeeds, has the
 * character card deal 1 damage per damage type that plating cards in play currently reduce, aimed
 * only at non-hero targets. The base CheckPlatingCardController supplies the list of reduced types
 * used here. When nothing is discarded, or no types are reduced, the power deals no damage and
 * sends a message explaining why.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class DefensiveBlastCardController : CheckPlatingCardController
    {
        public DefensiveBlastCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Shows the count of plating cards in hand, because the power needs one to discard.
            SpecialStringMaker.ShowNumberOfCardsAtLocation(HeroTurnTaker.Hand, new LinqCardCriteria(c => c.IsPlating, "plating", true));
            ShowDamageTypeReductionSpecialString();
        }

        public override IEnumerator UsePower(int index = 0)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // The selection results are stored so the next step can check whether a card was
            // actually discarded.
            IEnumerator coroutine = SelectAndDiscardCard(DecisionMaker, false, c => c.IsPlating, storedResults);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Requires at least one discarded card; otherwise only the explanatory message is sent
            // and no damage follows.
            if (DidDiscardCards(storedResults, 1))
            {
                IEnumerable<DamageType> damageTypes = GetDamageTypesCurrentlyReducedByAPlatingCard();
                // A null list is treated as meaning no plating cards are in play, which is what
                // the message in the else branch reports.
                if (damageTypes != null)
                {
                    List<DealDamageAction> damageInfo = new List<DealDamageAction>();
                    foreach (DamageType type in damageTypes)
                    {
                        // One 1-damage instance is built per type; for example, if plating reduces
                        // fire and cold, two instances are built, one fire and one cold. The
                        // target is left null because targets come from the filter passed below.
                        damageInfo.Add(new DealDamageAction(GetCardSource(), this.CharacterCard, null, 1, type));
                    }
                    // The filter limits the targets to non-hero cards, so the instances never hit
                    // heroes.
                    coroutine = DealMultipleInstancesOfDamage(damageInfo, c => !c.IsHero);

                    if (this.UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                }
                else
                {
                    // Reached when no reduced damage types were found, so the discard produced no
                    // damage.
                    coroutine = base.SendMessage("There are no plating cards in play, so " + CharacterCard.Title + " will not deal any damage.");
                    if (this.UseUnityCoroutines)
                    {
                        yield return this.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                }
            }
            else
            {
                // Reached when the player had no plating card to discard or no discard was
                // recorded.
                coroutine = base.SendMessage("No plating card was discarded, so " + CharacterCard.Title + " will not deal any damage.");
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }
    }
}
