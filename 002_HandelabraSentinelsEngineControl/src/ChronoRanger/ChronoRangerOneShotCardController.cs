/*
 * Base for Chrono Ranger one-shot cards: Play first runs the subclass's ChronoRangerOneShotPlay to
 * completion and only then lets the hero deal 1 projectile damage to a chosen target. Every
 * subclass gets that trailing shot without coding it, e.g. Terrible Tech Strike's 2 melee is
 * followed by this 1 projectile.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public abstract class ChronoRangerOneShotCardController : CardController
    {
        public abstract IEnumerator ChronoRangerOneShotPlay();

        public ChronoRangerOneShotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            IEnumerator e = ChronoRangerOneShotPlay();

            // Call the oneshot play our subcontrollers will override
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }

            // Deal 1 projectile damage.
            e = SelectTargetAndDealDamage(CharacterCard, 1, DamageType.Projectile, true);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }

            yield break;
        }
    }
}
