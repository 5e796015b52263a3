/*
 * This power destroys one environment card chosen by the decision maker. Then the character card
 * deals 2 energy damage to a selected non-hero target, with one coroutine variable carrying both
 * steps in turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
	public class BioEngineeringBeamCardController : CardController
	{
		public BioEngineeringBeamCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }

        public override IEnumerator UsePower(int index = 0)
        {
            // This selection runs to completion before the damage step is built, so the
            // destruction always comes first.
            IEnumerator coroutine = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment"));
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
            // The filter rejects hero cards, so no hero target can be picked. The two false flags
            // are passed positionally to the engine helper.
            coroutine = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Energy, false, false, (Card c) => !c.IsHero);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
            yield break;
        }
	}
}
