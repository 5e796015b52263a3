/*
 * Deals two melee hits when played, each aimed at the single hero target with the highest HP. The
 * Operative deals 4 if her card is unflipped, and then the Chairman's card deals 3 if
 * this.CharacterCard is in play and not under a card. The two checks are independent, so the card
 * can deal either hit, both, or neither.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	using System.Collections;
	using System.Collections.Generic;
	using Handelabra.Sentinels.Engine.Model;

	public class UndividedAttentionCardController: ChairmanOperativeCardController
    {
        public UndividedAttentionCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            
        }

        public override IEnumerator Play()
        {
            if (!TheOperativeCharacterCard.IsFlipped)
            {
                // The arguments are the source, one target, heroes only, 4 damage, and melee type.
                IEnumerator highestDamage = DealDamageToHighestHP(TheOperativeCharacterCard, 1, c => c.IsHero, 4, DamageType.Melee);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(highestDamage);
                }
                else
                {
                    GameController.ExhaustCoroutine(highestDamage);
                    yield return null;
                }
            }
            // The condition reads this.CharacterCard, while the damage source below is
            // TheChairmanCharacterCard.
            if (this.CharacterCard.IsInPlayAndNotUnderCard)
            {
                // The highest-HP target is chosen again after the first hit, so a different hero
                // may be hit if the first hit changed the HP ranking.
                IEnumerator highestDamage = DealDamageToHighestHP(TheChairmanCharacterCard, 1, c => c.IsHero, 3, DamageType.Melee);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(highestDamage);
                }
                else
                {
                    GameController.ExhaustCoroutine(highestDamage);
                    yield return null;
                }
            }
            
            yield break;
        }
    }
}
