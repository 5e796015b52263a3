/*
 * A gun that holds up to two ammo cards. Its power has the hero character card deal 2 projectile
 * damage to a selected target, and any attached ammo reacts to this power through its own
 * triggers.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class PrejudiceCardController : GunCardController
    {
        public PrejudiceCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController, 2)
        {

        }

        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator coroutine = SelectTargetAndDealDamage(
                CharacterCard, 2, Model.DamageType.Projectile);

            if (UseUnityCoroutines)
                yield return GameController.StartCoroutine(coroutine);
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
