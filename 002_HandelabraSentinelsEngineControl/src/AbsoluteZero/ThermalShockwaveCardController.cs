/*
 * Deals 1 cold damage to up to three targets, then deals fire damage to the character card equal
 * to all cold damage the character card has dealt this turn. The constructor shows that running
 * cold total, and a journal helper reads it after the first damage step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class ThermalShockwaveCardController : CardController
	{
		public ThermalShockwaveCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// Displays how much cold damage the character card has dealt, which lets the player
			// see how large the fire backlash will be.
			SpecialStringMaker.ShowDamageDealt(new LinqCardCriteria(CharacterCard), null, new LinqDamageTypeCriteria((d)=>d==DamageType.Cold, "cold"), true, () => true, null, false, true, null, true);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The call passes 1 cold damage and 3 as the target count.
            IEnumerator damageE = SelectTargetsAndDealDamage(CharacterCard, 1, DamageType.Cold, 3, false, 0);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damageE);
            }
            else
            {
                GameController.ExhaustCoroutine(damageE);

                yield return null;
            }

            // This is read after damageE, so it includes the cold just dealt. For example, 2
            // earlier cold plus 1 each to three targets gives X = 5 fire.
            int X = GetColdDamageDealtByAbsoluteZeroThisTurn();

            IEnumerator damage2E = DealDamage(CharacterCard, CharacterCard, X, DamageType.Fire, false, false);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage2E);
            }
            else
            {
                GameController.ExhaustCoroutine(damage2E);

                yield return null;
            }
		}

        private int GetColdDamageDealtByAbsoluteZeroThisTurn()
        {
            // Adds up every cold damage entry this turn whose source is the character card; if
            // there are none, X is 0.
            return GameController.Game.Journal.DealDamageEntriesThisTurn().Where((e) => e.SourceCard == CharacterCard && e.DamageType == DamageType.Cold).Select((e) => e.Amount).Sum();
        }

	}
}
