using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ActivateAbilityAction : GameAction
    {
        public ActivateAbilityAction(GameController gameController, ActivatableAbility ability)
            : base(gameController)
        {
            this.ActivatableAbility = ability;
        }

        /// <summary>
        /// To be used when a card which was not previously in play is able to activate text (it's entering play and has the ability to do something as a result)
        /// </summary>
        public ActivateAbilityAction(CardSource cardSource, ActivatableAbility ability)
            : this(cardSource.GameController, ability)
        {
            this.CardSource = cardSource;
        }

        public ActivatableAbility ActivatableAbility { get; set; }

        public override string ToString()
        {
            // Shown when the ability has no turn taker controller.
            string whoseAbility = "Null";
            if (ActivatableAbility.TurnTakerController != null)
            {
                whoseAbility = ActivatableAbility.TurnTakerController.CharacterCard.Title;
            }
            return string.Format("[ActivateAbility: Source={0}, TurnTaker={1}, Ability={2}]",
                SourceString, whoseAbility, ActivatableAbility);
        }

        /// <summary>
        /// An incapacitated or out-of-game hero logs a message and the ability's coroutine never
        /// runs.
        /// </summary>
        protected override IEnumerator DoActionOnSuccess()
        {
            //Incapacitated or out-of-game heroes cannot activate text.
            if (ActivatableAbility.TurnTakerController != null && ActivatableAbility.TurnTakerController.IsHero && ActivatableAbility.TurnTakerController.ToHero().HeroTurnTaker.IsIncapacitatedOrOutOfGame)
            {
                Log.Debug(ActivatableAbility.TurnTakerController.Name + " is incapacitated and cannot activate text.");
            }
            else
            {
                // Assumes a non-null card source here, since it is read without a check.
                Log.Debug(LogName.ResolvedAction, string.Format("{0} activates the text on {1}.", ActivatableAbility.TurnTakerController != null ? ActivatableAbility.TurnTakerController.Name : "Null", ActivatableAbility.CardController.Card.Title));
                // The journal entry is written before the method runs, so text triggered by the
                // ability already sees this activation recorded.
                GameController.Game.Journal.RecordActivateAbility(ActivatableAbility.CardController.Card, ActivatableAbility.AbilityKey, ActivatableAbility.Index, ActivatableAbility.CardSource.Card);
                IEnumerator coroutine = ActivatableAbility.Method;
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                }
            }
        }
    }
}
