/*
 * Serves as a base for Omnitron-X card controllers that need to report which damage types plating
 * cards currently reduce. It gathers every in-play plating card, not under another card, and
 * flattens their DamageTypes lists. ShowDamageTypeReductionSpecialString uses that helper to build
 * a display string that is rebuilt each time it is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class CheckPlatingCardController : CardController
    {
        public CheckPlatingCardController(Model.Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        protected IEnumerable<DamageType> GetDamageTypesCurrentlyReducedByAPlatingCard()
        {
            IEnumerable<Model.Card> plating = FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsPlating);
            if (plating.Count() > 0)
            {
                // SelectMany keeps duplicates, so two plating cards that both list Fire contribute
                // Fire twice.
                return plating.SelectMany(c => (FindCardController(c) as PlatingCardController).DamageTypes);
            }
            // No plating in play yields null rather than an empty sequence. The special-string
            // condition below tests for exactly that null.
            return null;
        }

        protected void ShowDamageTypeReductionSpecialString()
        {
            // The helper is called again inside both the condition and the text lambdas, so the
            // shown list follows the current board rather than a cached value.
            SpecialStringMaker.ShowIfElseSpecialString(
                () => GetDamageTypesCurrentlyReducedByAPlatingCard() != null,
                () => "Damage types currently reduced by a plating card: " + GetDamageTypesCurrentlyReducedByAPlatingCard().ToCommaList<DamageType>(true) + ".",
                () => TurnTaker.Name + " has no damage types currently reduced by a plating card.");
        }
    }

}
