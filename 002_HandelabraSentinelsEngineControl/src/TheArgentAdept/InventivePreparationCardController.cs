/*
 * A song card whose perform ability makes three passes over the active heroes. First, each hero
 * with a non-empty deck reveals its top card. Then each hero that still has a revealed card
 * decides yes or no to discard it. Finally, any revealed cards still left go back onto their deck.
 * The heroes delegate is reassigned between passes, so the later passes test for revealed cards,
 * not deck size. Its accompany ability lets a player other than the owner play a card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class InventivePreparationCardController : SongCardController
    {

        public InventivePreparationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivatePerform()
        {
            //Each hero with cards in their deck reveals the top card. Each player (in player order) may put it into their trash. Cards still revealed are put on top of their hero's deck.
            Func<HeroTurnTakerController, bool> heroes = (HeroTurnTakerController hero) => !hero.HeroTurnTaker.IsIncapacitatedOrOutOfGame && hero.TurnTaker.Deck.Cards.Count() > 0;

            // Every reveal happens before any decision, so all players' cards are revealed before
            // anyone chooses.
            foreach (HeroTurnTakerController hero in FindActiveHeroTurnTakerControllers().Where(heroes))
            {
                // No result list is kept. The card stays in the turn taker's Revealed zone, and
                // the later passes read it from there through Revealed.TopCard.
                IEnumerator coroutine = base.RevealCards(hero.TurnTaker.Deck, 1,null,false, RevealedCardDisplay.None);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }

            // Each yes/no decision is tied to that hero's top revealed card, with DiscardFromDeck
            // as its selection type.
            Func<HeroTurnTakerController, YesNoDecision> yesNo = (HeroTurnTakerController hero) => new YesNoCardDecision(this.GameController, hero, SelectionType.DiscardFromDeck, hero.TurnTaker.Revealed.TopCard, null, this.GetCardSource());
            // Yes discards the revealed card. No moves it back to that hero's deck. The decision
            // is passed along with each move.
            Func<HeroTurnTakerController, YesNoDecision, IEnumerator> yesAction = (HeroTurnTakerController hero, YesNoDecision d) => base.DiscardCard(hero, hero.TurnTaker.Revealed.TopCard, d.ToEnumerable());
            Func<HeroTurnTakerController, YesNoDecision, IEnumerator> noAction = (HeroTurnTakerController hero, YesNoDecision d) => base.MoveCard(hero.TurnTaker.Revealed.TopCard, hero.TurnTaker.Deck, false, false, false, true, false, d.ToEnumerable());


            // After revealing, a hero is handled if it still has a revealed card, even if its deck is now empty.
            heroes = (HeroTurnTakerController hero) => !hero.HeroTurnTaker.IsIncapacitatedOrOutOfGame && hero.TurnTaker.Revealed.Cards.Count() > 0;
            // Only heroes still holding a revealed card are asked, according to the reassigned
            // heroes delegate.
            IEnumerator coroutine2 = this.GameController.YesNoDoAction_ManyPlayers(heroes, yesNo, yesAction, noAction, null, GetCardSource());
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }


            // Active heroes are looked up again and filtered by revealed cards a second time. Only
            // cards left in Revealed after the yes/no step are moved here.
            foreach (TurnTakerController item in from turnTakerController in FindActiveHeroTurnTakerControllers().Where(heroes)
                                                where turnTakerController.TurnTaker.Revealed.Cards.Count() > 0
                                                select turnTakerController)
            {
                //Put revealed card on top of their hero's deck.
                IEnumerator coroutine3 = base.MoveCard(item.TurnTaker.Revealed.TopCard, item.TurnTaker.Deck);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine3);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine3);
                    yield return null;
                }
            }



        }


        /// <summary>
        /// The predicate h != this.TurnTaker removes the owner from the choice, so only another
        /// player can play the card.
        /// </summary>
        public override IEnumerator ActivateAccompany()
        {
            //One other player may play a card.
            IEnumerator coroutine = base.SelectHeroToPlayCard(this.HeroTurnTakerController,false, true, false, null, null,(TurnTaker h) => h != this.TurnTaker);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

        }

    }




}
