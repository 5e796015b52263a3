/*
 * Plays an attack in which the character card deals H + 1 melee damage to the highest-HP hero
 * target. DecisionMaker then chooses hero ongoing cards to destroy, with 2 passed as the count.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class IronFistStrikeCardController : CardController
	{
		public IronFistStrikeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override IEnumerator Play()
        {
            IEnumerator coroutine1 = DealDamageToHighestHP(CharacterCard, 1, c => c.IsHero, H + 1, DamageType.Melee, false, false, null, 1);
            // The criteria needs both IsHero and IsOngoing, so villain ongoings and hero
            // non-ongoing cards cannot be chosen.
            IEnumerator coroutine2 = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria(c => c.IsHero && c.IsOngoing, "hero ongoing", true, false), 2);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine1);
                // The second coroutine starts only after the first has finished, so the damage
                // resolves before the destruction choices.
                yield return GameController.StartCoroutine(coroutine2);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine1);
                GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
        }
	}
}
