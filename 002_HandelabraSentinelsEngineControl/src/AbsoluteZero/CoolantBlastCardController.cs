/*
 * Deals cold damage to one non-hero target equal to the fire damage Absolute Zero's character card
 * has taken since this hero's last turn. The constructor adds the same fire total to the card's
 * display text, and the power reads the game journal through a private helper.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class CoolantBlastCardController : CardController
	{
		public CoolantBlastCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// Shows how much fire damage the character card has taken, so the player can see X
			// before using the power.
			SpecialStringMaker.ShowDamageTaken(CharacterCard, null, new LinqDamageTypeCriteria((d) => d == DamageType.Fire, "fire"), true, () => true, TurnTaker, null, false, false, false);
		}

        public override IEnumerator UsePower(int index = 0)
        {
            int X = GetFireDamageToAbsoluteZeroSinceLastTurn();

            // The lambda keeps heroes out of the choices. For example, taking 2 and 3 fire gives X
            // = 5 cold.
            IEnumerator dealDamageE = SelectTargetAndDealDamage(CharacterCard, X, DamageType.Cold, false, false, (c) => !c.IsHero);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                // Outside Unity the damage runs to completion here, and one null is yielded to
                // keep the iterator shape.
                GameController.ExhaustCoroutine(dealDamageE);

                yield return null;
            }

        }

        private int GetFireDamageToAbsoluteZeroSinceLastTurn()
        {
            // Adds up the Amount of every fire entry dealt to the character card since this hero's
            // last turn; with no entries the sum is 0.
            return GameController.Game.Journal.DealDamageEntriesToTargetSinceLastTurn(CharacterCard, HeroTurnTakerController.TurnTaker).Where((e) => e.DamageType == DamageType.Fire).Select((e) => e.Amount).Sum();
        }
	}
}
