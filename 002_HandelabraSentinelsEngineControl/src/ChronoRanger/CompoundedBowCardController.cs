/*
 * A power that strikes one target twice: first 1 projectile damage whose preview hides the type,
 * then, if that target is still in play, 1 more damage of a type the player picks. The first
 * selection is captured in a decision list so the follow-up hits the same card, and the type
 * choice is captured the same way before the second damage is dealt.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class CompoundedBowCardController : CardController
    {
        public CompoundedBowCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        //==============================================================
        // 1 Target, 1 projectile damage, previewed as an unknown type.
        // Then, deal that target 1 damage of a type of your choice.
        //==============================================================
        public override IEnumerator UsePower(int index = 0)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();

            // Preview shown while picking a target; UnknownDamageType marks its type as hidden, so
            // the preview does not reveal the projectile type the hit actually uses.
            List<DealDamageAction> dda = new List<DealDamageAction>() { new DealDamageAction(GetCardSource(), CharacterCard, null, 1, DamageType.Cold) { UnknownDamageType = true } };

            //  Damage type: Unknown
            IEnumerator e = SelectTargetAndDealDamage(CharacterCard, 1, DamageType.Projectile, false, false, null, storedResults, null, false, false, dda);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }

            // Get the selected target.
            Card target = GetSelectedCard(storedResults);

            // Deal that target 1 damage of a type of your choice.
            if (target != null && target.IsInPlayAndNotUnderCard)
            {
                // Reached only when a target was picked and is still in play and not under another
                // card; a target destroyed by the first hit skips the type choice.
                List<SelectDamageTypeDecision> typeStoredResults = new List<SelectDamageTypeDecision>();

                e = SelectDamageType(DecisionMaker, typeStoredResults);

                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(e);
                }
                else
                {
                    GameController.ExhaustCoroutine(e);
                    yield return null;
                }

                // Null when no type was chosen, in which case no second damage is dealt.
                DamageType? chosenType = GetSelectedDamageType(typeStoredResults);

                if (chosenType != null)
                {
                    // Same source and target, amount 1: picking Fire gives that target 1
                    // projectile plus 1 fire.
                    e = DealDamage(CharacterCard, target, 1, chosenType.Value);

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
            }
        }
    }
}
