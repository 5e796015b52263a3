/*
 * Abstract base for cards whose power activates two abilities in turn. First comes the ability
 * under FirstAbilityKey on a card matching FirstAbilityCriteria, then the ability under
 * SecondAbilityKey on a card matching SecondAbilityCriteria. Subclasses set the keys, the criteria
 * and the flags in SetupInstrument, which runs in the constructor before the special strings are
 * built, so those fields must be filled there. The second activation is skipped when the first
 * selection ends without an ability. It can also be barred from reusing the card picked first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
    public abstract class InstrumentCardController : CardController
    {
        protected string FirstAbilityKey;
        protected LinqCardCriteria FirstAbilityCriteria;

        protected string SecondAbilityKey;
        protected LinqCardCriteria SecondAbilityCriteria;

        protected bool AllowLessThanTwoActivations;
        /// <summary>
        /// When set to false, the second selection leaves out the card whose ability was picked
        /// first.
        /// </summary>
        protected bool AllowSameCardTwice = true;

        protected abstract void SetupInstrument();

        public InstrumentCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SetupInstrument(); //Must be in costructor and not StartGame so that it's set up for SpecialStrings

            SpecialStringMaker.ShowListOfCardsInPlay(FirstAbilityCriteria);
            // Descriptions are compared rather than the criteria themselves, so two criteria that
            // share a description give one list, not two copies of it.
            if (FirstAbilityCriteria.GetDescription() != SecondAbilityCriteria.GetDescription())
            {
                SpecialStringMaker.ShowListOfCardsInPlay(SecondAbilityCriteria);
            }
        }

        public override IEnumerator UsePower(int index = 0)
        {
            List<ActivateAbilityDecision> storedResults = new List<ActivateAbilityDecision>();
            IEnumerator coroutine = SelectAndActivateAbility(this.HeroTurnTakerController, FirstAbilityKey, FirstAbilityCriteria, storedResults, AllowLessThanTwoActivations);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
            }

            bool skipped = false;
            // Skips in two cases. One is when a first decision exists but selected nothing. The
            // other is when no decision was stored at all while AllowLessThanTwoActivations is
            // true and AllowSameCardTwice is false.
            if ((!AllowSameCardTwice && AllowLessThanTwoActivations && storedResults.Count() == 0) || (storedResults.Count() > 0 && storedResults.First().SelectedAbility == null))
            {
                skipped = true;
            }

            if (!skipped)
            {
                LinqCardCriteria modifiedCriteria = SecondAbilityCriteria;
                // First() is still the first decision here, because the list has held only it so
                // far.
                if (!AllowSameCardTwice && storedResults.Count() > 0)
                {
                    // Wraps the original criteria and also excludes the first pick's card, while
                    // keeping the original description for display.
                    modifiedCriteria = new LinqCardCriteria(c => (SecondAbilityCriteria.Criteria(c)) && c != storedResults.First().SelectedAbility.CardController.Card, SecondAbilityCriteria.Description);
                }

                // The same storedResults list is passed again, so the second decision is appended
                // after the first one.
                coroutine = SelectAndActivateAbility(this.HeroTurnTakerController, SecondAbilityKey, modifiedCriteria, storedResults, AllowLessThanTwoActivations);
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
}
