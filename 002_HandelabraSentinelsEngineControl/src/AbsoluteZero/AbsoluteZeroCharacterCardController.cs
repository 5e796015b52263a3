/*
 * Gives the Absolute Zero hero card its three incapacitated abilities and its power, each built by
 * starting an engine coroutine from the base controller. Every step follows the same pattern. When
 * UseUnityCoroutines is set, the nested enumerator is handed to GameController.StartCoroutine.
 * Otherwise it is run with ExhaustCoroutine and a null is yielded. In the power, the damage type
 * is stored by the selection step and read back before the damage is dealt, so the two steps must
 * stay in that order.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
    public class AbsoluteZeroCharacterCardController : HeroCharacterCardController
    {
        public AbsoluteZeroCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Uses the incapacitated ability with the given index, which selects one of the three
        /// cases. Any other index matches no case and falls through to the final yield break with
        /// no effect.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //One hero may use a power now.
                        IEnumerator selectHeroE = SelectHeroToUsePower(this.HeroTurnTakerController, false, true, false, null, null, true);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(selectHeroE);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(selectHeroE);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        //One hero deals 2 extra damage with its next attack.
                        IEnumerator e = SelectHeroAndIncreaseNextDamageDealt(this.HeroTurnTakerController, 2, 1);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(e);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(e);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        //Destroy a target with 1 HP.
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
            yield break;
        }

        /// <summary>
        /// The index argument is not read, so every power index gives the same effect.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            //Choose a type of damage.
            List<SelectDamageTypeDecision> storedResults = new List<SelectDamageTypeDecision>();
            // Only Fire and Cold are offered. The player's decision is appended to storedResults
            // instead of being returned.
            IEnumerator selectType = base.SelectDamageType(this.HeroTurnTakerController, storedResults, new[]
            {
                DamageType.Fire,
                DamageType.Cold
            });
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(selectType);
            }
            else
            {
                base.GameController.ExhaustCoroutine(selectType);
                yield return null;
            }
            //You deal yourself 1 damage of that type.
            DamageType type = storedResults.First(d => d.Completed).SelectedDamageType.Value;
            // This card is both the source and the target, so Absolute Zero takes 1 damage of the
            // chosen type.
            IEnumerator dealDamageE = DealDamage(this.Card, this.Card, 1, type);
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
