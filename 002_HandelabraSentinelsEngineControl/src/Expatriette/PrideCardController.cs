/*
 * A gun that holds up to two ammo cards. Its power has the hero character card deal 2 projectile
 * damage to a selected target. It then offers to use the power of a card named Prejudice, if one
 * is in play. The offer is a yes/no decision whose answer is read back from a result list after
 * the decision coroutine finishes.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class PrideCardController : GunCardController
    {
        public PrideCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController, 2)
        {
            // The display text tells the player whether Prejudice is in play.
            SpecialStringMaker.ShowIfSpecificCardIsInPlay("Prejudice");
        }

        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator coroutine = SelectTargetAndDealDamage(
                CharacterCard, 2, Model.DamageType.Projectile);

            if (UseUnityCoroutines)
                yield return GameController.StartCoroutine(coroutine);
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Matches by identifier and skips cards lying under another card. FirstOrDefault
            // yields null when no such card is in play, and then no offer is made.
            Card prejudice = GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.Identifier == "Prejudice", true).FirstOrDefault();
            if (prejudice != null)
            {
                // The decision coroutine fills this list, so it must finish before
                // DidPlayerAnswerYes reads it.
                List<YesNoCardDecision> storedResults = new List<YesNoCardDecision>();
                coroutine = MakeYesNoCardDecision(HeroTurnTakerController, SelectionType.UsePower, 
                    prejudice, storedResults: storedResults);

                if (UseUnityCoroutines)
                    yield return GameController.StartCoroutine(coroutine);
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                if (DidPlayerAnswerYes(storedResults))
                {
                    // Prejudice's power is used only on a yes, and only after Pride's own damage
                    // has resolved.
                    coroutine = UsePowerOnOtherCard(prejudice);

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
    }
}
