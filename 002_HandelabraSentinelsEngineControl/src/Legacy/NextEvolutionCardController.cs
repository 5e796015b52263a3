using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class NextEvolutionCardController : CardController
    {
        public NextEvolutionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Playing the card has no effect of its own. The immunity comes only from the power.
        /// </summary>
        public override IEnumerator Play()
        {
            //"Power: Choose a damage type. {Legacy} is immune to damage of that type until the start of your next turn."
            yield break;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            List<SelectDamageTypeDecision> storedResults = new List<SelectDamageTypeDecision>();
            //Choose a damage type.
            IEnumerator selectType = base.SelectDamageType(HeroTurnTakerController, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(selectType);
            }
            else
            {
                base.GameController.ExhaustCoroutine(selectType);
            }
            // The type comes from the first completed decision. SelectedDamageType is nullable,
            // and Value reads the chosen type.
            DamageType type = storedResults.First((SelectDamageTypeDecision d) => d.Completed).SelectedDamageType.Value;
            //{Legacy} is immune to damage of that type until the start of your next turn."
            ImmuneToDamageStatusEffect effect = new ImmuneToDamageStatusEffect();
            effect.DamageTypeCriteria.AddType(type);
            // Only Legacy's character card is covered, not other targets he owns.
            effect.TargetCriteria.IsSpecificCard = base.CharacterCard;
            effect.UntilStartOfNextTurn(TurnTaker);
            // The immunity also ends early if Legacy's character card is destroyed, not only at
            // the start of his next turn.
            effect.CardDestroyedExpiryCriteria.Card = CharacterCard;
            IEnumerator applyE = base.AddStatusEffect(effect);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(applyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(applyE);
            }
            yield break;
        }
    }
}
