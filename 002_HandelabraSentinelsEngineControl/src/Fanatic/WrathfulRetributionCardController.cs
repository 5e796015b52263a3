/*
 * Resolves a card play in which the hero discards up to three chosen cards and, only if all three
 * discards happen, Fanatic deals one chosen target radiant damage equal to her maximum HP minus
 * her current HP; otherwise a high-priority message explains why no damage is dealt. The
 * constructor shows that same HP gap as a special string, and both paths use the private helper to
 * compute it. Each step's coroutine is either started through Unity or exhausted on the spot,
 * depending on UseUnityCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
    public class WrathfulRetributionCardController : CardController
    {
        public WrathfulRetributionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // The lambda calls the helper each time the string is built, so the shown number
            // follows her current HP rather than her HP when the card was created.
            SpecialStringMaker.ShowSpecialString(() => "Fanatic's maximum HP minus her current HP is " + GetMaximumHPMinusCurrentHP() + ".");
        }

        public override IEnumerator Play()
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // One decision per discard prompt is collected in storedResults; a prompt that ends
            // with no SelectedCard counts as a missed discard in the check below.
            IEnumerator discardE = SelectAndDiscardCards(HeroTurnTakerController, 3, storedResults: storedResults);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(discardE);
            }
            else
            {
                GameController.ExhaustCoroutine(discardE);
                yield return null;
            }
            IEnumerable<bool> cardsDiscarded = from d in storedResults select d.SelectedCard != null;
            // Damage needs exactly three decisions with a card, so a hand of two cards yields at
            // most two true entries and falls to the message branch.
            if (cardsDiscarded != null && cardsDiscarded.Count(discarded => discarded) == 3)
            {
                // The gap is read after the discards have resolved, so with maximum 30 and current
                // 18 the damage is 12.
                int X = GetMaximumHPMinusCurrentHP();
                IEnumerator damageE = SelectTargetAndDealDamage(CharacterCard, X, DamageType.Radiant, false, false);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(damageE);
                }
                else
                {
                    GameController.ExhaustCoroutine(damageE);
                    yield return null;
                }
            }
            else
            {
                IEnumerator message = GameController.SendMessageAction("3 cards were not discarded, so no damage will be dealt.",
                    Priority.High, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug("3 cards were not discarded, so no damage will be dealt.");
            }
        }

        /// <summary>
        /// Returns 0 when either HP value is missing, so the damage is then 0.
        /// </summary>
        private int GetMaximumHPMinusCurrentHP()
        {
            if (this.CharacterCard.HitPoints.HasValue && this.CharacterCard.MaximumHitPoints.HasValue)
            {
                return this.CharacterCard.MaximumHitPoints.Value - this.CharacterCard.HitPoints.Value;
            }
            return 0;
        }
    }
}
