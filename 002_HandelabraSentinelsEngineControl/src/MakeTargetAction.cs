/*
 * Game action that turns a card into a target by giving it a maximum hit point value. If that card
 * is in play and not under another card, the action then reports it to the game controller as a
 * target entering play. The CardSource constructor chains to the GameController constructor and
 * then records the source, so both constructors set the same card and hit point fields.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class MakeTargetAction : GameAction
    {
        public MakeTargetAction (GameController gameController, Card target, int maxHP)
            : base(gameController)
        {
            CardToMakeTarget = target;
            MaximumHitPoints = maxHP;
        }

        public MakeTargetAction(CardSource cardSource, Card target, int maxHP)
            : this(cardSource.GameController, target, maxHP)
        {
            CardSource = cardSource;
        }

        public Card CardToMakeTarget { get; private set; }
        public int MaximumHitPoints { get; private set; }

        public override string ToString()
        {
            // Reads CardToMakeTarget.Title, so the card must not be null.
            return string.Format("[MakeTargetAction: Source={0}, CardToMakeTarget={1} MaximumHitPoints={2}]", SourceString, CardToMakeTarget.Title, MaximumHitPoints);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Hit points are set before the entry check, so anything reacting to the target
            // entering play already sees its maximum.
            CardToMakeTarget.SetMaximumHP(MaximumHitPoints, true);


            System.Console.WriteLine("Made " + CardToMakeTarget.Title + " a target.");

            // A card that is out of play or under another card still gets its maximum hit points,
            // but no target-entered event.
            if (CardToMakeTarget.IsInPlayAndNotUnderCard)
            {
                IEnumerator coroutine = GameController.TargetEntersPlay(CardToMakeTarget, CardSource);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }
    }
}
