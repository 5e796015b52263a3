/*
 * When played, each hero player who is not incapacitated or out of the game chooses one of two
 * options. The first moves a card of their choice from their trash onto their deck. The second
 * plays the top card of their deck. Each option is offered only when its flag holds. Trash cards
 * enable the first. Cards in either deck or trash enable the second. A player with neither is
 * shown a message instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class DontDismissAnythingCardController : CardController
	{
		public DontDismissAnythingCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override IEnumerator Play()
        {
            // The selector runs once per qualifying hero turn taker (httc), and each option builds
            // its coroutine lazily from that player's own trash, deck and controller.
            IEnumerator coroutine = base.EachPlayerSelectsFunction((HeroTurnTakerController h) => !h.IsIncapacitatedOrOutOfGame,
                                                                   (httc) => new List<Function>() {
                                                                       new Function(httc, "Move card from trash to deck", SelectionType.MoveCardOnDeck, () => base.SelectCardFromLocationAndMoveIt(httc, httc.HeroTurnTaker.Trash, new LinqCardCriteria(), httc.HeroTurnTaker.Deck), httc.HeroTurnTaker.Trash.HasCards),
                                                                       new Function(httc, "Play top card of deck", SelectionType.PlayTopCard, () => this.PlayTopCardOfDeck(httc), httc.HeroTurnTaker.Deck.HasCards || httc.HeroTurnTaker.Trash.HasCards)
                                                                   }, true, null, (h) => h.Name + " has no cards in their trash or their deck.", null, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}
