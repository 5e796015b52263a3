/*
 * Chrono Ranger's hero character card: its one power picks a target to take 1 projectile damage
 * from the character, and once incapacitated it offers three abilities chosen by index. Each
 * branch builds one engine coroutine and then runs it through the shared Unity-or-exhaust step, so
 * the chosen action finishes before the method ends.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class ChronoRangerCharacterCardController : HeroCharacterCardController
    {
        public ChronoRangerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        //==============================================================
        // One Target: 1 Projectile damage.
        //==============================================================
        public override IEnumerator UsePower(int index = 0)
        {
            // The index argument is ignored, so any power index triggers this same single-target
            // shot.
            IEnumerator e = SelectTargetAndDealDamage(CharacterCard, 1, DamageType.Projectile);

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

        //==============================================================
        // INCAPACITATED ABILITIES
        //==============================================================
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // Left unassigned here; each listed case sets it, and every other index leaves through
            // yield break before the run step below reads it.
            IEnumerator e;

            switch (index)
            {
                // One hero may play a card.
                case 0:
                    e = base.SelectHeroToPlayCard(DecisionMaker, false, true, false, null, null, null);
                    break;
                // One hero may use a power.
                case 1:
                    e = base.SelectHeroToUsePower(DecisionMaker, false, true, false, null, null, true);
                    break;
                // One hero deals 1 target 1 Projectile damage.
                case 2:
                    e = base.SelectHeroToSelectTargetAndDealDamage(DecisionMaker, 1, DamageType.Projectile, false, false, true, false, null);
                    break;
                // Indexes outside 0 to 2 do nothing and produce no decision.
                default:
                    yield break;
            }

            // Runs whichever ability was chosen: handed to Unity's scheduler when coroutines are
            // on, otherwise driven synchronously to completion before one null yield.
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
