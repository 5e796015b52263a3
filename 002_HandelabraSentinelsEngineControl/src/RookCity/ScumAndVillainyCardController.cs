using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
    //Scum and Villany
    //Theme: Racketeering
    public class ScumAndVillainyCardController : CardController
    {
        //==============================================================
        // At the end of the environment turn, play the top card of the villain deck.
        // At the start of the environment turn, the heroes are dealt H - 1 melee damage, then this card destroys itself.
        //==============================================================

        //[Constructor]
        public ScumAndVillainyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        //[Play]
        public override IEnumerator Play()
        {

            // All effects come from the triggers; playing the card does nothing.
            yield return null;
        }

        //[Triggers]
        public override void AddTriggers()
        {
            //At the end of the environment turn, play the top card of the villain deck.
            AddEndOfTurnTrigger(TurnTaker, PlayTheTopCardOfTheVillainDeckWithMessageResponse, TriggerType.PlayCard);

            //At the start of the environment turn
            AddStartOfTurnTrigger(TurnTaker, DealDamageThenDestroyResponse, new TriggerType[]
            {
                //deal melee damage
                TriggerType.DealDamage,
                //then destroys itself.
                TriggerType.DestroyCard
            });
        }

        //[Responses]
        private IEnumerator DealDamageThenDestroyResponse(PhaseChangeAction action)
        {
            //the heroes are dealt H - 1 melee damage
            IEnumerator coroutine = DealDamage(null, (Card c) => c.IsHero, H - 1, DamageType.Melee, false, false, null, null, null, false, null, new TargetInfo(HighestLowestHP.HighestHP, 1, 1, (Card c) => c.IsVillain && c.IsCharacter));

            //then destroys itself.
            IEnumerator destroy = DestroyCard(this.Card);
            // Both enumerators were built above but nothing runs until here, so damage fully
            // resolves before the card destroys itself. The source is passed as null; the
            // TargetInfo picks a villain character card by highest HP instead. With H = 4 each
            // hero target takes 3.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
                yield return GameController.StartCoroutine(destroy);
            }
            else
            {
                // ExhaustCoroutine finishes each step synchronously, keeping the
                // damage-then-destroy order.
                GameController.ExhaustCoroutine(coroutine);
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
        }
    }
}
