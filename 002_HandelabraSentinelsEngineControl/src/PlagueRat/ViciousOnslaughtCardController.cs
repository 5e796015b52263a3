/*
 * Resolves a card where the villain character card hits one hero target twice, first for 2 melee
 * and then for 2 toxic. The hero is chosen by lowest HP through TargetInfo. The two
 * DealDamageAction entries leave their target null, and DealMultipleInstancesOfDamage takes the
 * target from that selection.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
	public class ViciousOnslaughtCardController : CardController
	{
		public ViciousOnslaughtCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
		{
		}

        public override IEnumerator Play()
        {
            List<DealDamageAction> info = new List<DealDamageAction>();
            // The order of the list is the order the hits are dealt, so melee comes before toxic.
            info.Add(new DealDamageAction(GetCardSource(), CharacterCard, null, 2, DamageType.Melee));
            info.Add(new DealDamageAction(GetCardSource(), CharacterCard, null, 2, DamageType.Toxic));
            // The hero filter is used both for the damage criteria and for the TargetInfo
            // selection.
            IEnumerator coroutine = DealMultipleInstancesOfDamage(info, (Card c) => c.IsHero, new TargetInfo(HighestLowestHP.LowestHP, 1, 1, (Card card) => card.IsHero));
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
