/*
 * Runs a villain character card whose triggers depend on which side is face up. AddSideTriggers
 * registers a cultist-destroyed trigger for both sides. On the front side it adds relic checks
 * that can flip the card or end the game; on the back side it adds end-of-turn damage, and
 * advanced games add extra triggers on each side. Flipping runs the base flip response first, and
 * only then does the back side gain H times 10 HP. Each coroutine step is either handed to the
 * Unity scheduler or run to completion inline, depending on UseUnityCoroutines.
 */
using Handelabra.Sentinels.Engine.Controller.NightMist;
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
	public class GloomWeaverCharacterCardController : VillainCharacterCardController
	{
		public GloomWeaverCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
		{
            // The relic count, taken over both the play area and the trash, is shown only while
            // the card is front side up, the only side whose triggers read relic counts.
            SpecialString specialStringVillainRelics = base.SpecialStringMaker.ShowNumberOfCardsAtLocations(() => new Location[] { base.TurnTaker.PlayArea, base.TurnTaker.Trash }, new LinqCardCriteria((Card c) => c.IsRelic, "relic", true, false), null);
            specialStringVillainRelics.Condition = (() => !base.Card.IsFlipped);
        }

        public override void AddSideTriggers()
        {
            // Whenever a Villain Cultist is destroyed, put a Zombie Servant from the Villain Trash into play in the villain Play Area.
            AddSideTrigger(AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsCultist && d.WasCardDestroyed, (DestroyCardAction p) => PlayCardFromLocation(TurnTaker.Trash, "ZombieServant", true, null, false, true), TriggerType.PlayCard, TriggerTiming.After));

            if (!Card.IsFlipped) // Front side:
            {
                // At the start of the villain turn the card flips only when exactly three villain
                // relics are in play and not under another card; two or four relics do not flip
                // it.
                AddSideTrigger(AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => FlipCard(this.CharacterCardController), TriggerType.FlipCard, (PhaseChangeAction p) => FindCardsWhere(c => c.IsVillain && c.IsRelic && c.IsInPlayAndNotUnderCard).Count() == 3));
                // Separately, exactly three villain relics in the trash at the start of the
                // villain turn end the game as an alternate victory.
                AddSideTrigger(AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => this.GameController.GameOver(EndingResult.AlternateVictory, "There are 3 Villan Relics in the Villain trash so the Heroes win!", GetCardSource()), TriggerType.GameOver, (PhaseChangeAction p) => FindCardsWhere(c => c.IsRelic && c.IsVillain && c.IsInTrash).Count() == 3));
                if (GameController.Game.IsAdvanced)
                {
                    // In advanced games the front side takes no melee or projectile damage; every
                    // other damage type still applies.
                    AddSideTrigger(AddImmuneToDamageTrigger((DealDamageAction d) => d.Target == Card && (d.DamageType == DamageType.Melee || d.DamageType == DamageType.Projectile)));
                }
            }
            else
            {
                // On the back side, every villain end of turn runs the highest-HP damage response
                // below.
                AddSideTrigger(AddEndOfTurnTrigger(TurnTaker, DealDamageToHighestResponse, TriggerType.DealDamage));
                if (GameController.Game.IsAdvanced)
                {
                    AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => DealDamageToLowestHP(CharacterCard, 1, (Card c) => c.IsHero, H, DamageType.Infernal), TriggerType.DealDamage);
                }
            }

            // These triggers are added whichever side is up, after the side-specific ones.
            AddDefeatedIfDestroyedTriggers(false);
        }

        private IEnumerator DealDamageToHighestResponse(PhaseChangeAction p)
        {
            // X ignores its card argument and counts every voodoo pin in play and not under a
            // card, so two pins make each hit 4 toxic damage.
            Func<Card, int?> X = (Card card) => 2 + GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsVoodooPin, true).Count();
            // The final argument caps the number of heroes hit at H - 1, so with H of 4 the three
            // highest-HP heroes are hit.
            IEnumerator coroutine = DealDamageToHighestHP(this.CharacterCard, 1, (Card c) => c.IsHero, X, DamageType.Toxic, false, false, null, () => H - 1);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                // Without Unity, the damage is fully resolved here before the response finishes.
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        public override IEnumerator AfterFlipCardImmediateResponse()
        {
            IEnumerator coroutine = base.AfterFlipCardImmediateResponse();
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Only a flip onto the back side restores HP; with H of 4 the character gains 40 HP,
            // and a flip back to the front gains nothing.
            if (base.Card.IsFlipped)
            {
                coroutine = GainHP(CharacterCard, H * 10);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }
	}
}
