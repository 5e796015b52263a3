/*
 * Character card whose power activates one "perform" ability. Its incapacitated abilities are
 * chosen by index. Index 0 has one hero character regain 1 HP. Index 1 lets a selected hero use a
 * power. Index 2 raises hero damage of a chosen type by 1 until the start of this turn taker's
 * next turn. Each step runs its coroutine under Unity when that is enabled and otherwise exhausts
 * it before moving on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public class TheArgentAdeptCharacterCardController : HeroCharacterCardController
    {
        /// <summary>
        /// These are ability keys passed to SelectAndActivateAbility and looked up on cards.
        /// PERFORM_TEXT also drives the counter in the constructor.
        /// </summary>
        public const string PERFORM_TEXT = "perform";
        public const string ACCOMPANY_TEXT = "accompany";

        public TheArgentAdeptCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The count covers cards in play that have at least one "perform" ability. With three
            // such cards in play, it shows 3.
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((c) => c.GetNumberOfActivatableAbilities(PERFORM_TEXT) > 0, "activatable"));
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Only the key is passed, with no card criteria. The offered choices therefore come
            // from whatever "perform" abilities SelectAndActivateAbility finds.
            IEnumerator coroutine = SelectAndActivateAbility(this.HeroTurnTakerController, PERFORM_TEXT);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
            }
            yield break;
        }

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // Any index other than 0, 1 or 2 matches no case and does nothing.
            switch (index)
            {
                case 0:
                    {
                        //One hero character regains 1 HP.
                        IEnumerator coroutine = SelectAndGainHP(this.HeroTurnTakerController, 1, false, (c) => c.IsHero && c.IsCharacter);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(coroutine);
                        }
                        break;
                    }

                case 1:
                    {
                        //Select a hero who may use a power.
                        IEnumerator coroutine = SelectHeroToUsePower(this.HeroTurnTakerController, false, true);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(coroutine);
                        }
                        break;
                    }

                case 2:
                    {
                        //Select a damage type. Until the start of your next turn, increase damage of that type dealt by heroes by 1.
                        List<SelectDamageTypeDecision> storedResults = new List<SelectDamageTypeDecision>();
                        // The chosen type comes back through storedResults, which is read once the
                        // coroutine has finished.
                        IEnumerator coroutine = SelectDamageType(this.HeroTurnTakerController, storedResults);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(coroutine);
                        }

                        // Both checks are needed. The list may be empty, or the decision may hold
                        // no type. In either case no effect is added.
                        if (storedResults.Count() > 0)
                        {
                            if (storedResults.First().SelectedDamageType.HasValue)
                            {
                                DamageType chosenType = storedResults.First().SelectedDamageType.Value;
                                // The effect adds 1 to damage dealt by hero sources, only of the
                                // chosen type, and ends at the start of this turn taker's next
                                // turn. Example: if fire is chosen, a hero's 2 fire damage becomes
                                // 3, while their melee damage is unchanged.
                                IncreaseDamageStatusEffect increaseDamageStatusEffect = new IncreaseDamageStatusEffect(1);
                                increaseDamageStatusEffect.SourceCriteria.IsHero = true;
                                increaseDamageStatusEffect.DamageTypeCriteria.AddType(chosenType);
                                increaseDamageStatusEffect.UntilStartOfNextTurn(TurnTaker);
                                IEnumerator addStateusEffectCoroutine = AddStatusEffect(increaseDamageStatusEffect, true);
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(addStateusEffectCoroutine);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(addStateusEffectCoroutine);
                                }
                            }
                        }
                        break;
                    }
            }
        }
    }
}
