/*
 * Card controllers for one hero's deck, each overriding Play, UsePower or AddTriggers to run
 * engine actions. Every action is built as an IEnumerator and then either started as a Unity
 * coroutine or run to completion with ExhaustCoroutine, depending on UseUnityCoroutines. Cards
 * whose Play yields nothing work only through the triggers or power they register. The two
 * revealer cards set which deck to reveal before handing off to the inherited
 * DeckRevealerCardController.Play, so that assignment must come first.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{

    public class PsychicMaelstromCardController : CardController
    {
        public PsychicMaelstromCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override IEnumerator Play()
        {
            // The damage source is this hero's character card, and the lambda selects every card
            // that is not a hero, for 2 psychic damage.
            IEnumerator dealDamageE = this.DealDamage(CharacterCard, (Card card) => !card.IsHero, 2, DamageType.Psychic);
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(dealDamageE);
            else
            {
                // ExhaustCoroutine drains the whole enumerator before this method continues, so
                // the single null yield only gives the caller one step to consume.
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }    
    }

    public class CerebralHemorrhageCardController : CardController
    {
        public CerebralHemorrhageCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override IEnumerator Play()
        {
            // The literals are passed by position, so changing their order changes what is dealt
            // and to how many targets.
            IEnumerator actionE = this.SelectTargetsAndDealDamage(CharacterCard, 2, DamageType.Psychic, 3, false, 0);
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(actionE);
            else
            {
                GameController.ExhaustCoroutine(actionE);
                yield return null;
            }
        }    
    }

    public class DemoralizationCardController : CardController
    {
        public DemoralizationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override void AddTriggers()
        {
            // The trigger is tied to this card's own TurnTaker, so it fires only at the start of
            // its owner's turn.
            this.AddStartOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }
        public override IEnumerator Play()
        {
            // Playing the card does nothing by itself; its effect comes entirely from the trigger
            // added above.
            yield return null;
        }
        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChage)
        {
            // Unlike the maelstrom, the criterion here is IsVillain, so only villain cards are
            // hit, and only for 1.
            IEnumerator dealDamageE = this.DealDamage(CharacterCard, (Card card) => card.IsVillain, 1, DamageType.Psychic);
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(dealDamageE);
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }
    }

    public class MindSpikeCardController : CardController
    {
        public MindSpikeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override IEnumerator Play()
        {
            // One chosen target takes 3 psychic damage from the character card.
            IEnumerator dealDamageE = this.SelectTargetAndDealDamage(CharacterCard, 3, DamageType.Psychic);
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(dealDamageE);
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }    
    }

    public class MassLevitationCardController : CardController
    {
        public MassLevitationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override IEnumerator Play()
        {
            yield return null;
        }
        public override IEnumerator UsePower(int index = 0)
        {
            // The reduction of 3 applies only to damage whose source is the environment, and it
            // lasts until the start of the owner's next turn.
            ReduceDamageStatusEffect effect = new ReduceDamageStatusEffect(3);
            effect.SourceCriteria.IsEnvironment = true;
            effect.UntilStartOfNextTurn(this.TurnTaker);

            IEnumerator applyE = this.AddStatusEffect(effect, true);
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(applyE);
            else
            {
                GameController.ExhaustCoroutine(applyE);
                yield return null;
            }
        }
    }

    public class TelekineticCocoonCardController : CardController
    {
        public TelekineticCocoonCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override void AddTriggers()
        {
            // Immunity applies only when the damage target is this hero's character card, not
            // other hero targets.
            AddImmuneToDamageTrigger((DealDamageAction damage) => damage.Target == CharacterCard);
            // The null check comes before the comparison, so a missing controller never matches
            // and is not blocked.
            CannotPlayCards((TurnTakerController tt) => tt != null && tt == TurnTakerController);
            CannotUsePowers((TurnTakerController tt) => tt != null && tt == TurnTakerController);
            // Offering to destroy this card at the start of its owner's turn is the only shown way
            // to lift the immunity and the play and power locks.
            AddStartOfTurnTrigger(TurnTaker, YouMayDestroyThisCardResponse, TriggerType.DestroyCard);
        }
        public override IEnumerator Play()
        {
            yield return null;
        }
    }

    public class PrecognitionCardController : DeckRevealerCardController
    {
        public PrecognitionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override IEnumerator Play()
        {
            // Assigned before base.Play so the villain controller is in place when the inherited
            // play logic runs.
            TurnTakerControllerDeckToReveal = this.GameController.FindVillainTurnTakerController();
            IEnumerator playE = base.Play();
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(playE);
            else
            {
                GameController.ExhaustCoroutine(playE);
                yield return null;
            }

            // Runs only after the inherited play finishes and returns the revealed cards to the
            // villain deck unshuffled.
            IEnumerator cleanup = CleanupRevealedCards(TurnTakerControllerDeckToReveal.TurnTaker.Revealed, TurnTakerControllerDeckToReveal.TurnTaker.Deck, shuffleDeck: false, onlyMatchingCardsRemain: true);
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(cleanup);
            else
            {
                GameController.ExhaustCoroutine(cleanup);
                yield return null;
            }
        }
    }

    public class PropheticVisionCardController : DeckRevealerCardController
    {
        public PropheticVisionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }
        public override IEnumerator Play()
        {
            // Reveals from the environment deck instead, and no cleanup step follows, unlike the
            // villain version above.
            TurnTakerControllerDeckToReveal = this.GameController.FindEnvironmentTurnTakerController();
            IEnumerator playE = base.Play();
            if (UseUnityCoroutines)
                yield return this.GameController.StartCoroutine(playE);
            else
            {
                GameController.ExhaustCoroutine(playE);
                yield return null;
            }
        }
    }
}
