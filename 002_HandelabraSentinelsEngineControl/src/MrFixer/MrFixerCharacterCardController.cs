/*
 * The hero's character card. Its power has the card deal 1 melee damage to a chosen target, and
 * its three incapacitated abilities put an equipment card from a hero trash into play, have a
 * chosen hero draw a card, or destroy an ongoing card. Each action is built as an engine
 * enumerator and then either started as a Unity coroutine or exhausted in place, depending on
 * UseUnityCoroutines, with one null yielded in the second case.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class MrFixerCharacterCardController : HeroCharacterCardController
    {
        public MrFixerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The index argument is ignored, so every call uses the same single power.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            // base.Card is this character card, so the damage source matches the character-card
            // checks used by the tool and style triggers.
            IEnumerator selectCardEnumerator = this.SelectTargetAndDealDamage(base.Card, 1, DamageType.Melee, false, false, null, null, null, false, false, null, null, false, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(selectCardEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(selectCardEnumerator);
                yield return null;
            }
            yield break;
        }

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // index selects the incapacitated ability, 0 to 2; any other value falls to default
            // and ends without acting.
            switch (index)
            {
                case 0:
                    {
                        // A card must be equipment, in a trash, and a hero card to qualify; the
                        // string is the text given when no card matches.
                        IEnumerator incapacitatedOneEnumerator = base.SelectAndPlayCard(base.DecisionMaker, (Card c) => c.IsEquipment && c.IsInTrash && c.IsHero, false, true, "There are no equipment cards in any hero's trash to put into play.");
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(incapacitatedOneEnumerator);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(incapacitatedOneEnumerator);
                            yield return null;
                        }
                        yield break;
                    }
                case 1:
                    {
                        // The hero that draws is chosen through this card's hero turn taker
                        // controller, not fixed to this hero.
                        IEnumerator incapacitatedTwoEnumerator = base.SelectHeroToDrawCard(base.HeroTurnTakerController, false, true, false, null, null, null);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(incapacitatedTwoEnumerator);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(incapacitatedTwoEnumerator);
                            yield return null;
                        }
                        yield break;
                    }
                case 2:
                    {
                        // Any card flagged ongoing qualifies, whatever its owner; "ongoing" is the
                        // label for the choice.
                        IEnumerator incapacitatedThreeEnumerator = base.SelectAndDestroyCard(base.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing"), false, null);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(incapacitatedThreeEnumerator);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(incapacitatedThreeEnumerator);
                            yield return null;
                        }
                        yield break;
                    }
                default:
                    {
                        yield break;
                    }
            }
        }
    }
}
