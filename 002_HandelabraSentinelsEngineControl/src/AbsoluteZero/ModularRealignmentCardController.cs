/*
 * Lets the hero return an equipment card from the trash either to the play area or to the hand,
 * and then deals 1 fire and 1 cold to the character card itself. The move finishes before the
 * self-damage is built and run.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class ModularRealignmentCardController : CardController
	{
		public ModularRealignmentCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
            // The two destinations are offered as choices, play area first and hand second; the
            // criteria allow only equipment cards from this hero's trash.
            IEnumerator moveE = SelectCardFromLocationAndMoveIt(HeroTurnTakerController, HeroTurnTakerController.HeroTurnTaker.Trash, new LinqCardCriteria((card) => card.IsEquipment, "equipment"), new MoveCardDestination[] {new MoveCardDestination(HeroTurnTakerController.HeroTurnTaker.PlayArea), new MoveCardDestination(HeroTurnTakerController.HeroTurnTaker.Hand) }, true, true, false);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(moveE);
            }
            else
            {
                GameController.ExhaustCoroutine(moveE);
            }

            // These run after the move in both modes, so an equipment card put into play by the
            // move is in play when the damage lands.
            IEnumerator damage1 = DealDamage(CharacterCard, CharacterCard, 1, DamageType.Fire, false, false);
            IEnumerator damage2 = DealDamage(CharacterCard, CharacterCard, 1, DamageType.Cold, false, false);


            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage1);
                yield return GameController.StartCoroutine(damage2);
            }
            else
            {
                GameController.ExhaustCoroutine(damage1);
                GameController.ExhaustCoroutine(damage2);
                

                yield return null;
            }
		}
	}
}
