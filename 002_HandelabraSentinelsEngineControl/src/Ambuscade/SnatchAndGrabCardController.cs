/*
 * On play the villain character hits the highest-HP hero target with melee damage, then hits that
 * same target with energy damage. The first damage action is captured in a list so the second hit
 * knows whom to target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class SnatchAndGrabCardController : CardController
    {
        public SnatchAndGrabCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Ambuscade deals the hero target with the highest HP H - 2 melee damage.
            List<DealDamageAction> storedResults = new List<DealDamageAction>();
            // Worked example: H = 3 gives 1 melee then 2 energy; H = 2 gives 0 melee then 1
            // energy.
            int num = this.GameController.Game.H;
            IEnumerator coroutine = DealDamageToHighestHP(CharacterCard, 1, (Card c) => c.IsHero, num - 2, DamageType.Melee, false, false, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Ambuscade deals that target H - 1 energy damage.
            DealDamageAction store = storedResults.FirstOrDefault();
            // If no action was stored or it has no target, the second hit is skipped.
            // OriginalTarget is used so the energy damage follows the target first picked.
            if (store != null && store.OriginalTarget != null)
            {
                coroutine = DealDamage(CharacterCard, store.OriginalTarget, H - 1, DamageType.Energy);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }
    }
}
