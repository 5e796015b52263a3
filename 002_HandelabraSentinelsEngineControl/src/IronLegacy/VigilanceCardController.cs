/*
 * Once per turn, after a hero card is played, this deck's character card deals 2 projectile damage
 * to the character card of that card's owner. A per-turn card property flag limits it to one
 * response, and the special string shows whether the flag is set while the card is in play.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class VigilanceCardController : CardController
	{
        private const string DamageDealtThisTurn = "IronLegacyDealtDamage";

        public VigilanceCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
        {
            SpecialStringMaker.ShowIfElseSpecialString(() => HasBeenSetToTrueThisTurn(DamageDealtThisTurn), () => Card.Title + " can no longer take effect this turn.", () => Card.Title + " has not yet taken effect this turn.").Condition = () => Card.IsInPlayAndNotUnderCard;
        }

		public override void AddTriggers(){
			// The flag check in the condition stops any later hero plays in the same turn from
			// triggering.
			AddTrigger<PlayCardAction>(p => !HasBeenSetToTrueThisTurn(DamageDealtThisTurn) && p.CardToPlay.IsHero, DealDamageToHeroCharacterResponse, TriggerType.DealDamage, TriggerTiming.After);	
		}

        private IEnumerator DealDamageToHeroCharacterResponse(PlayCardAction p)
        {
            SetCardPropertyToTrueIfRealAction(DamageDealtThisTurn);

            // The damage goes to the played card's owner, not to a chosen hero, so whoever played
            // the card is hit.
            IEnumerator routine = DealDamage(CharacterCard, p.CardToPlay.Owner.CharacterCard, 2, DamageType.Projectile);
            if (UseUnityCoroutines)
            {
            	yield return GameController.StartCoroutine(routine);
            }
            else
            {
                GameController.ExhaustCoroutine(routine);
            }
        }

	}
}
