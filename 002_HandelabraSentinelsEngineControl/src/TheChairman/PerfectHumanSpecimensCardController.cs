/*
 * Heals both villain characters when played, using the two character-card properties inherited
 * from the base operative controller. The Chairman regains H+1 HP if he is in play and not under a
 * card; otherwise a message explains why he is skipped. The Operative then regains H+1 HP
 * independently, but only while her card is unflipped.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	using System.Collections;
	using System.Collections.Generic;
	using Handelabra.Sentinels.Engine.Model;

	public class PerfectHumanSpecimensCardController : ChairmanOperativeCardController
    {
        public PerfectHumanSpecimensCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            // For example, if H were 4, the Chairman would regain 5 HP here.
            if (TheChairmanCharacterCard.IsInPlayAndNotUnderCard)
            {
                IEnumerator action = GainHP(TheChairmanCharacterCard, H+1);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(action);
                }
                else
                {
                    GameController.ExhaustCoroutine(action);
                    yield return null;
                }
            }
            else
            {
                // The message replaces the heal, so players can see why the card did nothing for
                // the Chairman.
                IEnumerator message = SendMessage("The Chairman is not in play, so cannot regain HP.");
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
            }
            // This check is independent of the Chairman branch, so the Operative can be healed
            // even when the Chairman is absent.
            if (!TheOperativeCharacterCard.IsFlipped)
            {
                IEnumerator action = GainHP(TheOperativeCharacterCard, H + 1);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(action);
                }
                else
                {
                    GameController.ExhaustCoroutine(action);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
