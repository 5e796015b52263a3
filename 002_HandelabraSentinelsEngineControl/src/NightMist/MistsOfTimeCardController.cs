/*
 * Plays a card whose effect first has the owner's character card deal itself 2 infernal damage and
 * then switches the owner's deck and trash; the constructor adds a display of the card counts in
 * both locations.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
    public class MistsOfTimeCardController : CardController
    {
        public MistsOfTimeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // "([show # of cards in #trash] Trash, [show # of cards in #deck] Deck)"
            SpecialStringMaker.ShowNumberOfCardsAtLocations(() => new Location[]
            {
                this.TurnTaker.Trash, this.TurnTaker.Deck
            });
        }

        public override IEnumerator Play()
        {
            // "{NightMist} deals herself 2 infernal damage."
            IEnumerator coroutine = DealDamage(this.CharacterCard, this.CharacterCard, 2, DamageType.Infernal, false, false, false, null, null, null);
            // In Unity mode the game controller runs the coroutine while this method waits for it;
            // otherwise the coroutine is run to completion at once, then one null is yielded.
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // "Switch your deck and trash"
            coroutine = SwitchCardsAtLocations(this.TurnTakerController, base.TurnTaker.Deck, base.TurnTaker.Trash, true, false, true);
            // The switch starts only after the damage step has finished, in either mode.
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
