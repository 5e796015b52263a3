/*
 * Plays the top card of the villain deck each time a hero turn taker plays a hero card.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	using System.Collections;
	using System.Collections.Generic;
	using Handelabra.Sentinels.Engine.Model;

	public class InformantCardController : CardController
    {
        public InformantCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Playing the card has no immediate effect; all of its behaviour comes from the trigger.
        /// </summary>
        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // Fires after the play, and only for cards that are actually played, since cards put
            // into play are excluded by IsPutIntoPlay.
            this.AddTrigger<PlayCardAction>(
                (PlayCardAction p) => p.TurnTakerController.IsHero && p.CardToPlay.IsHero && !p.IsPutIntoPlay,
                PlayTheTopCardOfTheVillainDeckResponse,
                TriggerType.PlayCard,
                TriggerTiming.After
            );
        }
    }
}
