/*
 * When played, searches for one ammo card. Its display text counts the ammo cards in the trash.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class ReloadCardController : CardController
    {
        public ReloadCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Trash, new LinqCardCriteria(c => c.IsAmmo, "ammo", true));
        }

        public override IEnumerator Play()
        {
            // shuffleAfterwards: false leaves the searched location in the order it had when the
            // card was taken.
            IEnumerator coroutine = SearchForCards(HeroTurnTakerController, false, true, 1, 1, 
                new LinqCardCriteria(c => c.IsAmmo, "ammo", true), true, true, shuffleAfterwards: false);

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
