/*
 * A hero character controller with one power and three incapacitated abilities, each built as a
 * single engine coroutine. The power adds a timed damage boost for this character card. The
 * incapacitated abilities are chosen by index: let a hero use a power, destroy an ongoing card, or
 * add a one-use damage reduction for hero targets. Each step is started through Unity or exhausted
 * right away, depending on UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class DarkWatchExpatrietteCharacterCardController : HeroCharacterCardController
    {
        public DarkWatchExpatrietteCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Only damage whose source is this character card is raised by 1. The effect ends at
            // the end of this hero's next turn, or earlier if the character card is destroyed, so
            // it cannot outlive the card that benefits from it.
            IncreaseDamageStatusEffect damage = new IncreaseDamageStatusEffect(1);
            damage.SourceCriteria.IsSpecificCard = this.CharacterCard;
            damage.CardDestroyedExpiryCriteria.Card = CharacterCard;

            damage.UntilEndOfNextTurn(TurnTaker);
            IEnumerator coroutine = base.AddStatusEffect(damage, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        /// <summary>
        /// Only the indices 0, 1 and 2 do anything. Any other index falls through the switch and
        /// the method ends without yielding.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        // The choice of hero and power is left to the base helper, with the flags
                        // passed as shown.
                        IEnumerator coroutine = base.SelectHeroToUsePower(HeroTurnTakerController, false, true, false, null, null, true);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        // Only cards for which IsOngoing is true can be picked, and this hero's
                        // controller makes the choice.
                        IEnumerator coroutine = this.SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria(c => c.IsOngoing, "ongoing"), false, null);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        // Damage dealt to any hero target is reduced by 1, and setting
                        // NumberOfUses to 1 makes the effect end after it has reduced one instance
                        // of damage.
                        ReduceDamageStatusEffect reduce = new ReduceDamageStatusEffect(1);
                        reduce.TargetCriteria.IsHero = true;
                        reduce.NumberOfUses = 1;
                        IEnumerator coroutine = base.AddStatusEffect(reduce, true);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
            }
        }
    }
}
