/*
 * One-shot where the hero deals one chosen target 2 melee damage; the inherited Play then lets
 * them deal 1 projectile damage, possibly to a different target.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class TerribleTechStrikeCardController : ChronoRangerOneShotCardController
    {
        public TerribleTechStrikeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override IEnumerator ChronoRangerOneShotPlay()
        {
            IEnumerator e = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Melee);

            // Runs the melee hit to completion so the base class's projectile shot is chosen only
            // afterward.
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
