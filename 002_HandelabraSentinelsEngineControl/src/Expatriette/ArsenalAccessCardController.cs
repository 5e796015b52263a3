/*
 * When played, reveals cards from its owner's deck and lets the hero select equipment among them,
 * with the rest returned. One engine helper does all of this.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class ArsenalAccessCardController : CardController
    {
        public ArsenalAccessCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The display text counts the equipment cards still in the deck, which tells the
            // player whether the reveal can find any.
            SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Deck, new LinqCardCriteria(c => c.IsEquipment, "equipment", true));
        }

        public override IEnumerator Play()
        {
            // Only cards that pass IsEquipment may be selected.
            IEnumerator coroutine = RevealCards_SelectSome_MoveThem_ReturnTheRest(HeroTurnTakerController,
                TurnTaker.Deck,
                c => c.IsEquipment,
                2,
                1,
                true, true, true,
                "equipment cards");

            if (UseUnityCoroutines)
                yield return GameController.StartCoroutine(coroutine);
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
