/*
 * Has Fanatic deal 1 radiant damage to the chosen targets. For a damaged target, it adds a status
 * effect that moves that target's damage against anyone but Fanatic onto her instead. Play starts
 * the selection and the damage, and the damage callback passes the resulting DealDamageAction to
 * RedirectResponse, which builds and registers the redirect.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
    public class DivineSacrificeCardController : CardController
    {
        public DivineSacrificeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {

            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            //"{Fanatic} deals up to 3 targets 1 radiant damage."
            //"Damage dealt by targets damaged this way to other targets is redirected to {Fanatic} until the start of your next turn."
            IEnumerator dealDamageE = SelectTargetsAndDealDamage(base.CharacterCard, 1, DamageType.Radiant, 3, false, 0, true, false, false, null,
                storedResults, null, null,
                (DealDamageAction d) => this.RedirectResponse(d), true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
            }
            
            yield break;
        }

        private IEnumerator RedirectResponse(DealDamageAction dealDamage)
        {
            RedirectDamageStatusEffect effect = new RedirectDamageStatusEffect(CharacterCard);
            // Only damage whose source is the card just damaged is matched, so damage from other
            // cards is untouched.
            effect.SourceCriteria.IsSpecificCard = dealDamage.Target;
            // Damage already aimed at Fanatic is excluded, so only damage headed for other targets
            // is moved to her.
            effect.TargetCriteria.IsNotSpecificCard = CharacterCard;
            effect.UntilStartOfNextTurn(TurnTaker);
            // A second expiry ends the redirect early if the damaged target leaves play before the
            // start of Fanatic's next turn.
            effect.UntilCardLeavesPlay(dealDamage.Target);
            effect.TargetRemovedExpiryCriteria.Card = CharacterCard;
            IEnumerator applyE = AddStatusEffect(effect);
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
