/*
 * A distortion that, on entering play, first destroys the other distortions and then makes every
 * ongoing and equipment card a 6 HP target. When it leaves play, it removes target status from
 * ongoing and equipment cards again.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class ImbuedVitalityCardController : DistortionCardController
    {
        public ImbuedVitalityCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // base.Play runs first, so any other distortion is destroyed before the ongoing and
            // equipment cards become targets.
            IEnumerator coro = base.Play();
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coro);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coro);
            }
            //All ongoings and equipment become a target with 6hp
            coro = this.MakeTargettable(base.DecisionMaker, (Card c) => c.IsOngoing || c.IsEquipment, (Card c) => 6);
            // Each ongoing or equipment card matched here gets a maximum HP of 6 through the
            // constant lambda.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coro);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coro);
            }
            // This line only writes a debug log entry and has no effect on game state.
            Log.Debug(LogName.MegaComputer, "All ongoing and equipment cards have become targets with an HP of 6!");

            yield break;
        }

        /// <summary>
        /// The predicate here must match the one in Play, or cards made targets there would stay
        /// targets after this card leaves.
        /// </summary>
        public override void AddTriggers()
        {
            //when this card leaves play, the ongoings and equipment stop being targets
            AddWhenLeavesPlayTrigger((GameAction d) => base.RemoveTargets((Card c) => c.IsOngoing || c.IsEquipment), TriggerType.RemoveTarget);
        }
    }
}
