/*
 * Runs a two-sided villain character card, with triggers that depend on the current side, and the
 * cards under it are the state both sides share. The front side collects hero cards destroyed by
 * villain sources under itself, deals damage at the end of its turn, and flips at the start of its
 * turn once 3 or more cards are under it. The back side heals villain targets, spends one card
 * from under it to cancel each hit on itself, and flips back at the end of its turn when none
 * remain. In advanced games, the front side also destroys a hero ongoing or equipment card, and
 * the back side gets a once-per-round redirect tracked by a round-scoped flag.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
	public class LaCapitanCharacterCardController : VillainCharacterCardController
	{
        private const string WouldBeDealtDamage = "LaCapitanWouldBeDealtDamage";

		public LaCapitanCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsUnderCard(Card, () => true);
            // This string is only shown on the flipped side in advanced games, which is the only
            // place the redirect trigger is added.
            SpecialStringMaker.ShowIfElseSpecialString(() => !HasBeenSetToTrueThisRound(WouldBeDealtDamage), () => TurnTaker.Name + " has not yet redirected damage this round.", () => TurnTaker.Name + " has already redirected damage this round.").Condition = () => Card.IsFlipped && IsGameAdvanced;
        }

        public override void AddSideTriggers()
        {
            if (!Card.IsFlipped)
            {
                // The flip is checked at the start of its turn, so cards gathered during the other
                // turns count. For example, 3 hero cards destroyed by villain sources flip it.
                AddSideTrigger(AddStartOfTurnTrigger((TurnTaker tt) => tt == base.TurnTaker, (PhaseChangeAction p) => FlipCard(this), TriggerType.FlipCard, (PhaseChangeAction p) => Card.UnderLocation.Cards.Count() >= 3));
                // All four conditions must hold: the card could be destroyed, it really was
                // destroyed, it is a hero card, and the destroying source is a villain card.
                AddSideTrigger(AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.CanBeDestroyed && d.WasCardDestroyed && d.CardToDestroy.Card.IsHero && d.CardSource.Card.IsVillain, PutUnderThisCardResponse, TriggerType.MoveCard, TriggerTiming.After));
                // H - 1 projectile damage goes to the single hero target with the highest HP at
                // the end of its turn.
                AddSideTrigger(AddEndOfTurnTrigger((TurnTaker tt) => tt == base.TurnTaker, (PhaseChangeAction p) => base.DealDamageToHighestHP(this.CharacterCard, 1, (Card c) => c.IsHero, this.H - 1, DamageType.Projectile, false, false, null, 1), TriggerType.DealDamage));
                if (IsGameAdvanced)
                {
                    AddSideTrigger(AddStartOfTurnTrigger((TurnTaker tt) => tt == base.TurnTaker, (PhaseChangeAction p) => SelectAndDestroyCard(this.DecisionMaker, new LinqCardCriteria(c => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment")), TriggerType.DestroyCard));
                }
            }
            else
            {
                // X ignores its card argument and reads the count of cards under this card at the
                // time of evaluation. With 4 cards under it, each villain target's amount is 4.
                Func<Card, int> X = (Card c) => Card.UnderLocation.Cards.Count();
                AddSideTrigger(AddStartOfTurnTrigger((TurnTaker tt) => tt == base.TurnTaker, (PhaseChangeAction p) => GainHP(this.DecisionMaker,(Card c)=>c.IsVillain,X ), TriggerType.GainHP));
                // This fires for any damage to this character card that can be dealt, so each hit
                // uses up one card under it.
                AddSideTrigger(AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.CanDealDamage && dd.Target == this.CharacterCard, MoveUnderCardToTrashToPreventDamageResponse, TriggerType.WouldBeDealtDamage, TriggerTiming.Before));
                // It flips back only when the pile is empty, which happens after enough hits have
                // been cancelled.
                AddSideTrigger(AddEndOfTurnTrigger(tt => tt == base.TurnTaker, p => FlipCard(this), TriggerType.FlipCard, p => Card.UnderLocation.Cards.Count() == 0));
                if (IsGameAdvanced)
                {
                    // The condition reads the round flag, so at most one hit per round is
                    // redirected.
                    AddSideTrigger(AddTrigger<DealDamageAction>(dd => dd.Target == CharacterCard && !HasBeenSetToTrueThisRound(WouldBeDealtDamage), RedirectDamageResponse, TriggerType.RedirectDamage, TriggerTiming.Before));
                }
            }

            base.AddDefeatedIfDestroyedTriggers();
        }

        private IEnumerator PutUnderThisCardResponse(DestroyCardAction d)
        {
            // The destination is changed only when the engine allows it. Otherwise the hero card
            // goes where it normally would and is not counted toward the flip.
            if (d.PostDestroyDestinationCanBeChanged)
            {
                d.SetPostDestroyDestination(this.Card.UnderLocation);
            }
            yield break;
        }

        private IEnumerator RedirectDamageResponse(DealDamageAction dd)
        {

            SetCardPropertyToTrueIfRealAction(WouldBeDealtDamage);

            var storedResults = new List<Card>();
            // Any non-villain target qualifies here, not only hero targets.
            IEnumerator routine = FindTargetWithHighestHitPoints(1, (Card c) => !c.IsVillain, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(routine);
            }
            else
            {
                GameController.ExhaustCoroutine(routine);
            }

            Card highest = storedResults.FirstOrDefault();
            // If no target is found, the damage goes ahead unchanged, but the round flag set above
            // stays set.
            if(highest!=null)
            { 
                routine = RedirectDamage(dd, highest);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(routine);
                }
                else
                {
                    GameController.ExhaustCoroutine(routine);
                }
            }
        }

        private IEnumerator MoveUnderCardToTrashToPreventDamageResponse(DealDamageAction dd)
        {

            // When no cards are under this card, nothing happens and the damage is dealt normally.
            int anyUnderCards = this.Card.UnderLocation.Cards.Count();
            if (anyUnderCards > 0)
            {
                // A real action makes the player choose and move a card. Any other action just
                // cancels the damage without choosing or moving anything.
                if (IsRealAction())
                {
                    List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                    IEnumerator routine = SelectCard(DecisionMaker, SelectionType.MoveCardToTrash, c => c.Location == this.CharacterCard.UnderLocation, storedResults, false);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(routine);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(routine);
                    }
                    // Only a completed decision with a selected card leads to a move, so a
                    // declined or empty selection leaves the damage uncancelled.
                    if ((from d in storedResults
                         where d.Completed && d.SelectedCard != null
                         select d).Any())
                    {
                        SelectCardDecision moveCard = (from d in storedResults
                                                       where d.Completed && d.SelectedCard != null
                                                       select d).FirstOrDefault();
                        if (moveCard != null)
                        {
                            List<MoveCardAction> storedResultsMove = new List<MoveCardAction>();
                            // The chosen card goes to its owner's trash, and the selection
                            // decision is passed along with the move.
                            routine = MoveCard(moveCard.SelectedCard, moveCard.SelectedCard.Owner.Trash, false, false, false, true, true,  storedResults.CastEnumerable<SelectCardDecision, IDecision>(), null, storedResultsMove);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(routine);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(routine);
                            }
                            // The damage is cancelled only if the move succeeded, so a failed move
                            // still lets the hit land.
                            if (DidMoveCard(storedResultsMove))
                            {
                                routine = CancelAction(dd, true);
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(routine);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(routine);
                                }

                            }
                        }
                    }
                }
                else
                {
                    IEnumerator routine = CancelAction(dd, true);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(routine);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(routine);
                    }
                }
            }
        } 

	}
}
