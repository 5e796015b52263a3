/*
 * Runs through the GameAction base, whose success path calls DoActionOnSuccess to refill, draw and
 * log. The drawn card is recorded in DrawnCard, so callers can read it once the action has run.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A hero draws the top card of their deck into their hand. An empty deck is first refilled by
    /// shuffling the trash into it; with both empty nothing is drawn and DrawnCard stays null.
    /// </summary>
    public class DrawCardAction : GameAction
    {
        public DrawCardAction(GameController gameController, HeroTurnTaker heroTurnTaker)
            : base(gameController)
        {
            this.HeroTurnTaker = heroTurnTaker;
        }

        public DrawCardAction(CardSource cardSource, HeroTurnTaker heroTurnTaker)
            : this(cardSource.GameController, heroTurnTaker)
        {
            this.CardSource = cardSource;
        }

        public HeroTurnTaker HeroTurnTaker { get; private set; }

        public Card DrawnCard { get; private set; }

        public override bool WillDrawCards
        {
            // True even when the deck and trash are both empty and nothing ends up drawn.
            get { return true; }
        }

        public override string ToString()
        {
            return string.Format("[DrawCardAction: Source={0}, HeroTurnTaker={1}]", SourceString, HeroTurnTaker.Name);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // A refill is tried only when the deck is empty and there is a trash to shuffle; with
            // both empty the code skips straight to the check below and logs that nothing was
            // drawn.
            if (HeroTurnTaker.Deck.IsEmpty && HeroTurnTaker.Trash.HasCards)
            {
                TurnTakerController ttc = GameController.FindTurnTakerController(HeroTurnTaker);
                IEnumerator shuffle = GameController.ShuffleTrashIntoDeck(ttc, false, CardSource);
                // Under Unity the shuffle is waited on, and otherwise it is handed to
                // ExhaustCoroutine, in both cases before the deck is checked again below.
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(shuffle);
                }
                else
                {
                    GameController.ExhaustCoroutine(shuffle);
                }
            }
            // Checked again rather than assumed, since the deck may still be empty after the
            // branch above; DrawnCard is set only in this case.
            if (HeroTurnTaker.Deck.HasCards)
            {
                DrawnCard = HeroTurnTaker.DrawCard();
                Log.Debug(LogName.ResolvedAction, string.Format("{0} draws {1}.", HeroTurnTaker.Name, DrawnCard.Title));
            }
            else
            {
                Log.Debug(LogName.ResolvedAction, HeroTurnTaker.Name + " has no cards to draw.");
            }
            yield return null;
        }
    }
}
