/*
 * Runs a two-sided villain character card. Which set of triggers is registered depends on
 * IsFlipped at the moment AddSideTriggers runs. Both sides turn a LabRaid play into a message, a
 * cancel, a move to the trash and 2 melee damage to heroes, and both cancel drug moves that would
 * take a drug out of play. The front side compares the number of cards under the Safe House
 * against H and against the face-up drug count to decide what to flip. The back side adds that
 * same count to Spite's damage and reacts to cards going under the Safe House, victims being
 * destroyed and hero turns starting.
 */
using System;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class SpiteAgentOfGloomCharacterCardController: VillainCharacterCardController
    {
        public SpiteAgentOfGloomCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddSideTriggers()
        {
            // Runs before the play resolves, so DealDamageInsteadResponse can still cancel it. The
            // match is by identifier only, so any card with the LabRaid identifier is caught no
            // matter who plays it.
            this.AddSideTrigger(this.AddTrigger<PlayCardAction>((PlayCardAction p) => p.CardToPlay.Identifier == "LabRaid", this.DealDamageInsteadResponse, new TriggerType[2]
            {
        TriggerType.CancelAction,
        TriggerType.DealDamage
            }, TriggerTiming.Before));
            // A drug heading anywhere that is not in play, or that is under a card, such as a
            // trash or a deck, has its move cancelled before it happens. A move onto the table is
            // left alone.
            this.AddSideTrigger(this.AddTrigger<MoveCardAction>((MoveCardAction m) => m.CardToMove.IsDrug && !m.Destination.IsInPlayAndNotUnderCard, (MoveCardAction m) => this.CancelAction(m, true), TriggerType.CancelAction, TriggerTiming.Before, ActionDescription.Unspecified));
            if (!this.Card.IsFlipped)
            {
                // Front side only. See FlipSpiteOrDrugResponse for the threshold that turns Spite
                // over.
                this.AddSideTrigger(this.AddStartOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.FlipSpiteOrDrugResponse), TriggerType.FlipCard));
                this.AddSideTrigger(this.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DealDamageAndFlipDrugResponse), new TriggerType[2]
                {
          TriggerType.DealDamage,
          TriggerType.FlipCard
                }));
                // In advanced games the front side flips one more face-down drug at each end of
                // its turn, in addition to whatever DealDamageAndFlipDrugResponse does.
                if (this.IsGameAdvanced)
                    this.AddSideTrigger(this.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.SelectAndFlipCards(this.DecisionMaker, new LinqCardCriteria((Func<Card, bool>)(c => c.IsDrug && c.IsFlipped), (Func<string>)(() => "face down drug cards")), 1, false, false, new int?(), null), TriggerType.FlipCard, (Func<PhaseChangeAction, bool>)null));
            }
            else
            {
                // Back side: each hit Spite's card deals is raised by the number of cards under
                // the Safe House, read at the time of that hit. With 3 cards there, a 1 psychic
                // hit becomes 4.
                this.AddSideTrigger(this.AddIncreaseDamageTrigger((Func<DealDamageAction, bool>)(dd => dd.DamageSource == this.Card), new int?(), false, (Func<DealDamageAction, int>)(dd => this.GetNumberOfCardsUnderSafeHouse())));
                // Each time a card ends up under the Safe House, a hero is selected to draw a
                // card.
                this.AddSideTrigger(this.AddTrigger<MoveCardAction>((MoveCardAction m) => m.Destination == this.safeHouse.UnderLocation, (MoveCardAction m) => this.SelectHeroToDrawCard(this.DecisionMaker, false, true, false, (List<SelectTurnTakerDecision>)null, new int?(), (CardSource)null), TriggerType.DrawCard, TriggerTiming.After, ActionDescription.Unspecified));
                // Only destructions that actually happened count, because WasCardDestroyed is
                // checked. Each one deals 1 psychic damage to every hero target.
                this.AddSideTrigger(this.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsVictim && d.WasCardDestroyed, (DestroyCardAction d) => this.DealDamage(this.CharacterCard, new Func<Card, bool>((Card c) => c.IsHero), 1, DamageType.Psychic, false, false, (List<DealDamageAction>)null, (IEnumerable<DealDamageAction>)null, (Func<DealDamageAction, IEnumerator>)null, false, (TargetInfo)null, (TargetInfo)null), TriggerType.DealDamage, TriggerTiming.After, ActionDescription.Unspecified));
                // Fires at the start of every hero's turn, not only Spite's.
                this.AddSideTrigger(this.AddTrigger<PhaseChangeAction>((PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker.IsHero, new Func<PhaseChangeAction, IEnumerator>(this.PlayToPlayResponse), TriggerType.PlayCard, TriggerTiming.After, ActionDescription.Unspecified));
                // Deals the hero target with the lowest HP H-1 melee damage, which is 3 at H=4
                // before the Safe House increase is added.
                this.AddSideTrigger(this.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamageToLowestHP(this.CharacterCard, 1, (Func<Card, bool>)(c => c.IsHero), this.H - 1, DamageType.Melee, false, false, (List<DealDamageAction>)null, new int?(1), (TargetInfo)null, (Func<DealDamageAction, IEnumerator>)null), TriggerType.DealDamage, (Func<PhaseChangeAction, bool>)null));
                // Advanced back side: at each end of Spite's turn a victim is chosen and
                // destroyed. If the destruction goes through, it also fires the 1 psychic trigger
                // above.
                if (this.IsGameAdvanced)
                    this.AddSideTrigger(this.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.SelectAndDestroyCard(this.DecisionMaker, new LinqCardCriteria((Func<Card, bool>)(c => c.IsVictim), "victim"), false, null), TriggerType.DestroyCard, (Func<PhaseChangeAction, bool>)null));
            }
            // Added on both sides, outside the flipped check.
            this.AddDefeatedIfDestroyedTriggers(false);
        }

        /// <summary>
        /// Chooses between flipping Spite and flipping one face-down drug, and only one of the two
        /// happens per start of turn. With H=4, four or more cards under the Safe House flips Spite
        /// itself; with three, a drug is flipped instead.
        /// </summary>
        private IEnumerator FlipSpiteOrDrugResponse(PhaseChangeAction p)
        {
            IEnumerator coroutine;
            if (this.GetNumberOfCardsUnderSafeHouse() >= this.H)
            {
                coroutine = (IEnumerator)this.FlipCard(this);
            }
            else
            {
                // flip a face down drug card
                coroutine = (IEnumerator)this.SelectAndFlipCards(this.DecisionMaker, new LinqCardCriteria((Func<Card, bool>)(c => c.IsDrug && c.IsFlipped), (Func<string>)(() => "face down drug cards")), 1, false, false, new int?(), null);
            }
            // Under Unity the engine steps the coroutine across frames. Otherwise ExhaustCoroutine
            // runs it to the end at once, and a single null is yielded.
            if (this.UseUnityCoroutines)
            {
                yield return (object)this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return (object)null;
            }
        }

        /// <summary>
        /// Replaces a LabRaid play. The steps run in this order: announce, cancel the play, send
        /// the card to Spite's trash, then Spite deals 2 melee to each hero target.
        /// </summary>
        private IEnumerator DealDamageInsteadResponse(PlayCardAction p)
        {
            IEnumerator coroutine = (IEnumerator)this.SendMessage(this.TurnTaker.Name + " would have played " + p.CardToPlay.Title + ", but will deal damage instead.", Priority.Medium, new Card[1]
            {
        p.CardToPlay
            }, true);
            p.AllowPutIntoPlayCancel = true;
            IEnumerator coroutine3 = (IEnumerator)this.CancelAction((GameAction)p, false);
            // Cancelling only stops the play, so the card is then sent to Spite's trash
            // explicitly.
            IEnumerator coroutine2 = (IEnumerator)this.MoveCard(p.CardToPlay, this.TurnTaker.Trash, false, false, false, true, false, (IEnumerable<IDecision>)null, (TurnTaker)null, (List<MoveCardAction>)null, (CardSource)null);
            IEnumerator coroutine4 = (IEnumerator)this.DealDamage(this.CharacterCard, (Func<Card, bool>)(c => c.IsHero), 2, DamageType.Melee, false, false, (List<DealDamageAction>)null, (IEnumerable<DealDamageAction>)null, (Func<DealDamageAction, IEnumerator>)null, false, (TargetInfo)null, (TargetInfo)null);
            if (this.UseUnityCoroutines)
            {
                yield return (object)this.GameController.StartCoroutine(coroutine);
                yield return (object)this.GameController.StartCoroutine(coroutine3);
                yield return (object)this.GameController.StartCoroutine(coroutine2);
                yield return (object)this.GameController.StartCoroutine(coroutine4);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                this.GameController.ExhaustCoroutine(coroutine3);
                this.GameController.ExhaustCoroutine(coroutine2);
                this.GameController.ExhaustCoroutine(coroutine4);
                yield return (object)null;
            }
        }

        /// <summary>
        /// Deals the hero target with the highest HP H infernal damage, then compares the Safe
        /// House count with the number of face-up drugs in play. With 3 cards under the Safe House
        /// and 2 face-up drugs, one drug is flipped face down; with 2 and 2, nothing flips. Both
        /// counts are read after the damage has resolved.
        /// </summary>
        private IEnumerator DealDamageAndFlipDrugResponse(PhaseChangeAction p)
        {
            IEnumerator coroutine = (IEnumerator)this.DealDamageToHighestHP(this.CharacterCard, 1, (Func<Card, bool>)(c => c.IsHero), this.H, DamageType.Infernal, false, false, (List<DealDamageAction>)null, new int?(1), (Func<DealDamageAction, IEnumerator>)null, (TargetInfo)null);
            if (this.UseUnityCoroutines)
            {
                yield return (object)this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return (object)null;
            }

            if (this.GetNumberOfCardsUnderSafeHouse() > this.GetNumberOfFaceUpDrugs())
            {
                // flip a face up drug card
                coroutine = (IEnumerator)this.SelectAndFlipCards(this.DecisionMaker, new LinqCardCriteria((Func<Card, bool>)(c => c.IsInPlayAndNotUnderCard && c.IsDrug && !c.IsFlipped), (Func<string>)(() => "face up drug cards")), 1, true, false, new int?(), null);
                if (this.UseUnityCoroutines)
                {
                    yield return (object)this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                    yield return (object)null;
                }
            }
        }
        /// <summary>
        /// Does nothing unless the Safe House has cards under it. The hero whose turn is starting
        /// answers yes or no. On yes, a card from under the Safe House is chosen and played, and
        /// then that hero plays a card from hand.
        /// </summary>
        private IEnumerator PlayToPlayResponse(PhaseChangeAction p)
        {
            List<YesNoCardDecision> storedResults = new List<YesNoCardDecision>();
            HeroTurnTakerController hero = this.FindHeroTurnTakerController(p.ToPhase.TurnTaker.ToHero());
            if (this.safeHouse.UnderLocation.Cards.Count() > 0)
            {
                IEnumerator coroutine;
                // do you want to play a card from under safe house?
                coroutine = (IEnumerator)this.MakeYesNoCardDecision(hero, SelectionType.PutUnderCardIntoPlay, this.safeHouse, (GameAction)null, storedResults);
                if (this.UseUnityCoroutines)
                {
                    yield return (object)this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                }
                if (this.DidPlayerAnswerYes((IEnumerable<YesNoCardDecision>)storedResults))
                {
                    coroutine = (IEnumerator)this.SelectAndPlayCard(this.DecisionMaker, (Func<Card, bool>)(c => this.safeHouse.UnderLocation.Cards.Contains(c)), true, true, "There are no cards under Safe House to put into play.");

                    if (this.UseUnityCoroutines)
                    {
                        yield return (object)this.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine);
                    }

                    coroutine = (IEnumerator)this.SelectAndPlayCardFromHand(hero, true, (List<SelectCardDecision>)null, (Func<Card, bool>)null, false, (string)null);

                    if (this.UseUnityCoroutines)
                    {
                        yield return (object)this.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine);
                    }
                }
            }
        }

        /// <summary>
        /// Feeds both the front-side flip thresholds and the back-side damage increase. It returns
        /// 0 when nothing is under the Safe House.
        /// </summary>
        private int GetNumberOfCardsUnderSafeHouse()
        {
            return this.safeHouse.UnderLocation.Cards.Count();
        }

        /// <summary>
        /// Counts the face-up drugs in play, the ones the end-of-turn flip can pick.
        /// </summary>
        private int GetNumberOfFaceUpDrugs()
        {
            return this.FindCardsWhere((Func<Card, bool>)(c => c.IsInPlayAndNotUnderCard && c.IsDrug && !c.IsFlipped)).Count();
        }

        /// <summary>
        /// Searched again by identifier on every access rather than stored. First throws
        /// InvalidOperationException when no card has that identifier, so every trigger that reads
        /// it needs the Safe House to exist.
        /// </summary>
        private Card safeHouse
        {
            get
            {
                return this.FindCardsWhere((Func<Card, bool>)(c => c.Identifier == "SafeHouse")).First<Card>();
            }
        }
    }
}
