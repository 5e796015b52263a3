/*
 * A distortion that reacts to every real card play by another card. It finds the targets with the
 * lowest HP, ranked 1 through H, and has each of them gain 1 HP separately.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class PositiveEnergyFieldCardController : DistortionCardController
    {
        public PositiveEnergyFieldCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //whenever another card is played, the H targets with the lowest HP each gain 1HP
            AddTrigger((PlayCardAction p) => p.CardToPlay != Card && !p.IsPutIntoPlay, this.LowestGainHPResponse, TriggerType.GainHP, TriggerTiming.After, ActionDescription.Unspecified, false, true, null);
        }

        private IEnumerator LowestGainHPResponse(PlayCardAction play)
        {
            List<Card> storedResults = new List<Card>();
            // This GainHPAction is passed to the lowest-HP search as the action the ranking is
            // made for. The actual healing comes from the separate GainHP calls below.
            GainHPAction gainHP = new GainHPAction(this.GameController, null, new int?(1), null);
            // The criteria accept any card, so hero, villain and environment targets all compete
            // for the lowest-HP ranks.
            IEnumerator coroutine = FindTargetsWithLowestHitPoints(1, H, (Card c) => true, storedResults, gainHP);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
            }
            // Each selected target gains exactly 1 HP through its own GainHP call. An empty result
            // heals nobody.
            foreach (Card card in storedResults)
            {
                coroutine = GainHP(card, 1);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                }
            }
            yield break;
        }
    }
}
