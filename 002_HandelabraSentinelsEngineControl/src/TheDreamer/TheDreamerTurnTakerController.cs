using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
    public class TheDreamerTurnTakerController : TurnTakerController{

        public TheDreamerTurnTakerController(TurnTaker turnTaker, GameController gameController)
            : base(turnTaker, gameController)
        {
        }

        public override IEnumerator StartGame()
        {
            // Projection cards are put into play and the deck shuffled at game start; the count
            // passed is H.
            IEnumerator coroutine = base.PutCardsIntoPlay_ShuffleDeck(new LinqCardCriteria((Card c) => c.IsProjection, "projection"), this.H);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }

        public override bool IsGameWinnable()
        {
            // Projections count wherever they are, so the deck and the trash count too, unless
            // they are out of the game. Those under her count as well, though a card under
            // another card has no keywords, so the definition's keywords are read.
            int projectionCount = FindCardsWhere((Card c) => c.Definition.Keywords.Contains("projection") && !c.Location.IsOutOfGame).Count();
            // Winnable needs at least twice H. With H of 3, 6 projections are needed and 5 is not
            // enough.
            return projectionCount >= this.H * 2;
        }
     }
}
