/*
 * Game action that resolves a use of a card's power. On success it stops if the hero who owns the
 * power is incapacitated or out of the game. Otherwise it logs the use, lowers the power's
 * remaining uses, writes the use to the journal and runs the power's coroutine.
 */
using System;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class UsePowerAction : GameAction
    {
        public UsePowerAction(GameController gameController, Power power) : base(gameController)
        {
            Power = power;
        }

        public UsePowerAction(CardSource cardSource, Power power) : this(cardSource.GameController, power)
        {
            this.CardSource = cardSource;
        }

        public Power Power { get; set; }

        public override string ToString()
        {
            return String.Format("[UsePower: Source={0}, Hero={1}, Power={2}]", SourceString, Power.TurnTakerController.CharacterCard.Title, Power);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Only powers on hero-controlled cards get the incapacitation check; with no hero
            // controller the power goes ahead.
            if (Power.CardController.HeroTurnTakerController != null)
            {
                if (Power.CardController.HeroTurnTakerController.HeroTurnTaker.IsIncapacitatedOrOutOfGame)
                {
                    Log.Debug(Power.CardController.HeroTurnTakerController.HeroTurnTaker.Name + " is incapacitated and cannot use powers.");
                    yield break;
                }
            }
            Log.Debug(LogName.ResolvedAction, String.Format("{0} uses the power on {1}.", Power.TurnTakerController.Name, Power.CardController.Card.Title));
            // decrement the number of uses
            Power.NumberOfUses--;

            // This runs after the decrement, so the journal stores the uses left after this one: 1
            // becomes 0.
            GameController.Game.Journal.RecordUsePower(Power.CardController.Card, Power.Index, Power.NumberOfUses, Power.CardSource.Card, Power.TurnTakerController.TurnTaker.ToHero());

            System.Collections.IEnumerator usePowerE = Power.Method;
            
            // Under Unity coroutines the power's method is started through the controller and
            // waited on. Otherwise it runs to completion at once and the action then yields one
            // null.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(usePowerE);
            }
            else
            {
                GameController.ExhaustCoroutine(usePowerE);
                yield return null;
            }
        }
        

    }
}
