/*
 * At the start of Tempest's turn, asks the hero player to choose a damage type and turns that one
 * choice into two status effects. One changes the type of damage Tempest deals to the chosen type
 * until this turn is over. The other reduces damage of that type dealt to Tempest by 1 until the
 * start of Tempest's next turn. The trigger fires at the start of the turn, so the reduction
 * covers a full round while the type change lasts only the current turn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class ElementalSubwaveInducerCardController : CardController
    {
        public ElementalSubwaveInducerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //"At the start of your turn, choose a damage type."
            AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction phaseChange) => this.SelectDamageTypeResponse(phaseChange), TriggerType.SelectDamageType);
        }

        public override IEnumerator Play()
        {
            yield break;
        }

        private IEnumerator SelectDamageTypeResponse(PhaseChangeAction phaseChange)
        {
            List<SelectDamageTypeDecision> storedResults = new List<SelectDamageTypeDecision>();
            IEnumerator selectTypeE = base.SelectDamageType(HeroTurnTakerController, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(selectTypeE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(selectTypeE);
            }
            // Both effects read this one selection, so they always use the same type.
            DamageType? damageType = storedResults.First((SelectDamageTypeDecision d) => d.Completed).SelectedDamageType;
            ChangeDamageTypeStatusEffect typeEffect = new ChangeDamageTypeStatusEffect(damageType.Value);
            typeEffect.SourceCriteria.IsSpecificCard = base.CharacterCard;
            typeEffect.UntilThisTurnIsOver(this.GameController.Game);
            typeEffect.BeforeOrAfter = BeforeOrAfter.After;
            // Tying expiry to Tempest's character card ends the effect early if that card is
            // destroyed, and the reduction below does the same.
            typeEffect.CardDestroyedExpiryCriteria.Card = CharacterCard;
            IEnumerator applyE = AddStatusEffect(typeEffect);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(applyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(applyE);
            }
            // For example, choosing cold makes Tempest's damage this turn cold, and 3 cold damage
            // dealt to Tempest before her next turn starts becomes 2.
            ReduceDamageStatusEffect reduceEffect = new ReduceDamageStatusEffect(1);
            reduceEffect.TargetCriteria.IsSpecificCard = base.CharacterCard;
            reduceEffect.DamageTypeCriteria.AddType(damageType.Value);
            reduceEffect.UntilStartOfNextTurn(this.TurnTaker);
            reduceEffect.BeforeOrAfter = BeforeOrAfter.Before;
            reduceEffect.CardDestroyedExpiryCriteria.Card = CharacterCard;
            applyE = AddStatusEffect(reduceEffect);
            if (UseUnityCoroutines)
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
