/*
 * The base class for song cards. ActivateAbility sends the ability key "perform" to
 * ActivatePerform and "accompany" to ActivateAccompany, then runs the chosen coroutine. Any other
 * key does nothing. Subclasses override one or both, and a version that is not overridden just
 * yields once.
 */
using System.Collections;
using System.Collections.Generic;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept {
    public class SongCardController : CardController
    {
        public SongCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivateAbility(string abilityKey)
        {
            IEnumerator coroutine = null;
            if (abilityKey == "perform")
            {
                coroutine = ActivatePerform();
            }
            else if (abilityKey == "accompany")
            {
                coroutine = ActivateAccompany();
            }
            // For a key that matches neither ability, coroutine stays null and nothing runs.
            if (coroutine != null)
            {
                if (base.UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// The default yields once and has no effect. Subclasses override it to give the ability
        /// its behavior.
        /// </summary>
        public virtual IEnumerator ActivatePerform()
        {
            yield return null;
        }

        public virtual IEnumerator ActivateAccompany()
        {
            yield return null;
        }

    }
}
