/*
 * Gives The Visionary hero card a Play that does nothing, three incapacitated abilities that each
 * destroy one chosen card, and a power. The power lets a hero draw two cards and then makes a hero
 * discard. Each effect is a base-controller coroutine. In the Unity path it is started and the
 * case returns at once. In the other path it is exhausted and one null is yielded. In the power,
 * the hero recorded by the draw step decides whether the discard goes straight to that hero or
 * through a new hero selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
	public class TheVisionaryCharacterCardController : HeroCharacterCardController
	{
        public TheVisionaryCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Putting this card into play has no effect beyond yielding a single null.
        /// </summary>
        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// All three cases destroy one card chosen by the player: a target at 1 HP, an environment
        /// card, or an ongoing card. An unmatched index falls to the final yield break.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //Destroy a target with 1 HP.
                        IEnumerator destroyE = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsTarget && c.HitPoints.Value == 1, "targets with 1 HP", false));
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(destroyE);
                            // Each case leaves through yield break right after its coroutine, so
                            // the two branches never both run.
                            yield break;
                        }
                        base.GameController.ExhaustCoroutine(destroyE);
                        yield return null;
                        yield break;
                    }
                case 1:
                    {
                        //Destroy an environment card.
                        IEnumerator destroyE = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment", true, false, null, null, false));
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(destroyE);
                            yield break;
                        }
                        base.GameController.ExhaustCoroutine(destroyE);
                        yield return null;
                        yield break;
                    }
                case 2:
                    {
                        //Destroy an ongoing card.
                        IEnumerator destroyE = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing", true, false, null, null, false));
                        if (this.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(destroyE);
                            yield break;
                        }
                        this.GameController.ExhaustCoroutine(destroyE);
                        yield return null;
                        yield break;
                    }
            }
            yield break;
        }

        /// <summary>
        /// The index is ignored. The power draws 2 for one hero and then forces a discard.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            //One hero draws 2 cards.
            List<SelectTurnTakerDecision> selectedHero = new List<SelectTurnTakerDecision>();
            // Incapacitated or out-of-game heroes are filtered out, and the chosen hero is
            // recorded in selectedHero. Example: with one hero incapacitated, only the others can
            // be picked to draw 2.
            IEnumerator drawE = SelectHeroToDrawCards(HeroTurnTakerController, 2, false, false, null, false, selectedHero, (TurnTaker turnTaker) => !turnTaker.ToHero().IsIncapacitatedOrOutOfGame);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(drawE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(drawE);
                yield return null;
            }
            //If they did, that hero discards a card.
            TurnTaker hero = selectedHero.Where(d => d.Completed).Select(d => d.SelectedTurnTaker).FirstOrDefault();
            if (hero != null)
            {
                // Looks up the chosen hero's own controller, so that the discard is made from that
                // hero's hand and not The Visionary's.
                HeroTurnTakerController heroTurnTakerController = this.GameController.FindTurnTakerController(hero).ToHero();
                IEnumerator discardE = SelectAndDiscardCard(heroTurnTakerController);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(discardE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(discardE);
                    yield return null;
                }
            }
            else
            {
                // When no hero was recorded, a fresh list holds a separate selection in which a
                // hero is chosen to discard.
                selectedHero = new List<SelectTurnTakerDecision>();
                IEnumerator selectHeroE = SelectHeroToDiscardCard(HeroTurnTakerController, false, false, false, null, null, selectedHero);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(selectHeroE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(selectHeroE);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
