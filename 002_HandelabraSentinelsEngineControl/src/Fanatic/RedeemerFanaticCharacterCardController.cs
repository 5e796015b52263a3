/*
 * Defines a hero character card's power and its three incapacitated abilities. Each step builds an
 * engine coroutine. When UseUnityCoroutines is true, the coroutine is handed to Unity through
 * StartCoroutine; otherwise ExhaustCoroutine runs it to completion before the method yields. The
 * power heals this character card by 1 and then draws a card for its hero turn taker. The
 * incapacitated abilities let a player draw, heal a hero character by 1, or soften the next damage
 * to one hero character.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
    public class RedeemerFanaticCharacterCardController : HeroCharacterCardController
    {
        public RedeemerFanaticCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The index chooses the ability: 0, 1 or 2. Any other value matches no case and only
        /// yields null.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //One player may draw a card now.
                        IEnumerator coroutine = this.SelectHeroToDrawCard(this.HeroTurnTakerController);
                        if (this.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        //One hero gains 1 HP.
                        IEnumerator coroutine = this.GainHP(DecisionMaker, (Card card) => card.IsHero && card.IsCharacter, 1);
                        if (this.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        //Reduce the next damage to one hero character by 2, until that hero is destroyed.
                        List<SelectCardDecision> storedResults = new List<SelectCardDecision>();

                        // Only hero character cards that are in play and are targets can be
                        // chosen. The choice is written into storedResults, because a coroutine
                        // cannot return a value.
                        IEnumerator coroutine = this.SelectCard(this.HeroTurnTakerController, SelectionType.ReduceDamage, (Card card) => card.IsHero && card.IsInPlay && card.IsTarget && card.IsCharacter, storedResults);
                        if (this.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }

                        // Takes the first decision that has a selected card. If the selection was
                        // skipped or nothing qualified, hero is null and no effect is added.
                        Card hero = (from d in storedResults
                                     where d.SelectedCard != null
                                     select d.SelectedCard).FirstOrDefault<Card>();
                        if (hero != null)
                        {
                            // The reduction of 2 is tied to this one hero. NumberOfUses 1 limits
                            // it to a single use, and the destroyed-card expiry removes it if that
                            // hero is destroyed first.
                            ReduceDamageStatusEffect effect = new ReduceDamageStatusEffect(2);
                            effect.TargetCriteria.IsSpecificCard = hero;
                            effect.NumberOfUses = new int?(1);
                            effect.CardDestroyedExpiryCriteria.Card = hero;
                            // The effect is added only after it is fully configured, so the engine
                            // receives its target, use count and expiry together.
                            coroutine = this.AddStatusEffect(effect, true);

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
                        break;
                    }
            }
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Heals first, then draws, and the two steps always run in that order. On the
            // non-Unity path there is no yield between them, so both complete within one step of
            // the enumerator.
            IEnumerator coroutine = this.GainHP(this.CharacterCard, 1);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
            }
            coroutine = this.DrawCard(this.HeroTurnTakerController.HeroTurnTaker);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}
