/*
 * Gives a villain turret an end-of-villain-turn attack of 2 projectile damage on each hero target,
 * boosted by the number of Mobile Defense Platform cards in play. The end-of-turn trigger starts
 * the damage, and a separate before-damage trigger on any damage this card deals adds the platform
 * count. The constructor also sets a special string showing how many platforms are in play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class PoweredRemoteTurretCardController: CardController
    {
        private const string MobileDefensePlatformIdentifier = "MobileDefensePlatform";

        public PoweredRemoteTurretCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            //Add a new special string (shows the number of Mobile Defense Platforms in play).
            base.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(c => c.Identifier == MobileDefensePlatformIdentifier, "Mobile Defense Platform", true, false));
        }

        public override void AddTriggers()
        {
            //At the end of the villain turn, Powered Remote Turret deals each hero target 2 projectile damage.
            base.AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);

            //Increase damage dealt by Powered Remote Turret by 1 for each Mobile Defense Platform in play.
            AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.DamageSource == Card, IncreaseDamageForEachMDPResponse, TriggerType.IncreaseDamage, TriggerTiming.Before);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Each card that is both a target and a hero takes the base 2 damage.
            IEnumerator dealDamageE = DealDamage(Card, (Card card) => card.IsTarget && card.IsHero, 2, DamageType.Projectile);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }

        private IEnumerator IncreaseDamageForEachMDPResponse(DealDamageAction dealDamage)
        {
            // Example: with 2 platforms in play each hit becomes 2 + 2 = 4; with none the increase
            // is 0.
            int platformsInPlay = GetNumberOfMobileDefensePlatformsInPlay();
            IEnumerator increaseE = IncreaseDamage(dealDamage, platformsInPlay, false);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(increaseE);
            }
            else
            {
                GameController.ExhaustCoroutine(increaseE);
                yield return null;
            }
        }

        private int GetNumberOfMobileDefensePlatformsInPlay()
        {
            // Platforms are matched by identifier, and those lying under another card are not
            // counted.
            return GameController.FindCardsWhere((Card card) => card.Identifier == MobileDefensePlatformIdentifier && card.IsInPlayAndNotUnderCard).Count<Card>();
        }
    }
}
