/*
 * Gives the GI Bunker hero card three incapacitated abilities and a power. The power applies a
 * status effect to a target the player chooses. Every effect is run through the shared branch:
 * StartCoroutine when UseUnityCoroutines is set, and otherwise ExhaustCoroutine followed by a
 * yielded null. In the power, the chosen card is read from a decision list only after the
 * selection coroutine has run, so that order must be kept.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class GIBunkerCharacterCardController : HeroCharacterCardController
    {
        public GIBunkerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Index 0 lets one hero use a power. Index 1 destroys an environment card, and index 2
        /// destroys a target with 1 HP. Any other index skips to the final null yield.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    //<b>Source of Inspiration</b>: one hero may use a power now.
                    IEnumerator usePowerE = SelectHeroToUsePower(this.HeroTurnTakerController, false, true, false, null, null, true);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(usePowerE);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(usePowerE);
                        yield return null;
                    }
                    break;
                case 1:
                    {
                        //Destroy an environment card.
                        IEnumerator destroy = base.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment", true, false, null, null, false));
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(destroy);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(destroy);
                            yield return null;
                        }

                    }
                    break;
                case 2:
                    {
                        //Destroy a target with 1hp.
                        IEnumerator destroy = base.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsTarget && c.HitPoints.Value == 1, "targets with 1 HP", false));
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(destroy);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(destroy);
                            yield return null;
                        }
                        break;
                    }
            }
            // Every path, including an unmatched index, ends by yielding one null after the
            // switch.
            yield return null;
        }

        /// <summary>
        /// The index argument is not read, so every power index behaves the same.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // Any in-play target can be chosen, hero or villain. The selection only records the
            // choice; it deals no damage.
            IEnumerator select = SelectCard(this.HeroTurnTakerController, SelectionType.SelectTargetNoDamage, (Card c)=>c.IsTarget && c.IsInPlay, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(select);
            }
            else
            {
                GameController.ExhaustCoroutine(select);
                yield return null;
            }
            // Incomplete decisions are filtered out, so an unfinished selection leaves card null
            // and the status effect is skipped.
            Card card = storedResults.Where(d => d.Completed).Select(d => d.SelectedCard).FirstOrDefault();
            if (card != null)
            {
                // Adds the irreducible-damage effect to the chosen card, passing GI Bunker's
                // TurnTaker along with it.
                IEnumerator e = this.AddMakeDamageIrreducibleStatusEffect(card, TurnTaker);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(e);
                } 
                else
                {
                    GameController.ExhaustCoroutine(e);
                    yield return null;
                }             
            }
            yield break;
        }
    }
}
