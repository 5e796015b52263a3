/*
 * Plays an attack in which this deck's character card deals H - 2 melee damage to the lowest-HP
 * hero targets and attaches TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse to
 * that damage.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class BeatDownCardController : CardController
	{
		public BeatDownCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}
        
        public override IEnumerator Play()
        {
            // H - 2 is passed in two separate argument positions, so a change to one leaves the
            // other as it is.
            IEnumerator coroutine = DealDamageToLowestHP(CharacterCard, 1, (Card c) => c.IsHero, H - 2, DamageType.Melee, false, false, null, H - 2, null, TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse);
            // With Unity coroutines the engine schedules the work; otherwise ExhaustCoroutine runs
            // it before the single yield.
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
