/*
 * At the start of its owner's turn, each player destroys their equipment cards. The card then
 * applies lightning damage to hero cards through DealDamageToSelf, and the amount shrinks as more
 * equipment is destroyed this turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class SuspiciousMalfunctionCardController : CardController
    {
        public SuspiciousMalfunctionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddStartOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DestroyCardsAndDealDamage), new TriggerType[]
            {
                TriggerType.DestroyCard,
                TriggerType.DealDamage
            }, null);
        }

        private IEnumerator DestroyCardsAndDealDamage(PhaseChangeAction p)
        {
            // This must finish before the damage step, because the damage amount reads the journal
            // entries that this destruction adds.
            IEnumerator e = base.EachPlayerDestroysTheirCards(new LinqTurnTakerCriteria(), new LinqCardCriteria((Card c) => c.IsEquipment, "equipment", true, false), null, 0, 0, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e, true);
                yield return null;
            }
            // The amount is H minus the equipment destructions recorded in the journal this turn,
            // including any that happened before this effect. It is computed when the damage is
            // dealt. For example, with H = 4 and 3 equipment cards destroyed, each hit is 4 - 3 =
            // 1.
            Func<Card, int?> X = (Card c) => new int?(this.H - this.Journal.DestroyCardEntriesThisTurn().Where(new Func<DestroyCardJournalEntry, bool>((DestroyCardJournalEntry en) => en.Card.IsEquipment)).Count<DestroyCardJournalEntry>());
            e = base.DealDamageToSelf((Card c) => c.IsHero, X, DamageType.Lightning);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e, true);
                yield return null;
            }
            yield break;
        }
    }
}
