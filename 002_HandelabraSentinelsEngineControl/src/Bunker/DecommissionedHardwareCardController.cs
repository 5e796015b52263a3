/*
 * Plays a card that lets the hero pick one equipment card from their own trash and move it into
 * their play area, running the selection either as a Unity coroutine or to completion in place.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class DecommissionedHardwareCardController : CardController
    {
        public DecommissionedHardwareCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The source is the hero's trash and the destination is their play area. The criteria
            // admit only cards with IsEquipment, which the player sees described as "equipment".
            IEnumerator e = SelectCardFromLocationAndMoveIt(HeroTurnTakerController,
                                                            HeroTurnTakerController.TurnTaker.Trash,
                                                            new LinqCardCriteria((Card card) => card.IsEquipment, 
                                                                                 "equipment",
                                                                                 true),
                                                            HeroTurnTakerController.TurnTaker.PlayArea,
                                                            true, true);


            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            yield break;
        }
    }
}
