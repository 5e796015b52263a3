/*
 * Runs Citizen Dawn's two-sided villain character card, whose triggers are rebuilt from IsFlipped.
 * On the front side she deals energy damage at each end of her turn. At the start of her turn she
 * flips to the back once five or more citizens are in the villain trash, but only if the journal
 * shows no earlier flip this game. The back side is immune to damage, plays the top villain card
 * at each end of turn, and flips back at turn start once enough citizens are in play. The journal
 * check makes the front-to-back flip happen at most once per game.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller.CitizenDawn;
using Handelabra.Sentinels.Engine.Model;

using System;
using System.Collections.Generic;
using System.Linq;

using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn 
{
    public class CitizenDawnCharacterCardController : VillainCharacterCardController
    {
        public CitizenDawnCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // These strings follow the flip rules: whether she has flipped shows only on the front
            // side, the citizen count in the trash only on the front side before any flip, and
            // citizens in play only on the back side.
            SpecialStringMaker.ShowIfElseSpecialString(
                () => GameController.Game.Journal.WasCardFlippedThisGame(Card),
                () => "Citizen Dawn has already been flipped this game.",
                () => "Citizen Dawn has not yet been flipped this game.",
                () => !this.Card.IsFlipped
            );

            SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Trash, new LinqCardCriteria(c => c.IsCitizen, "citizen"), () => true).Condition = () => !this.Card.IsFlipped && !GameController.Game.Journal.WasCardFlippedThisGame(Card);
            
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(c => c.IsCitizen, "citizen"), () => true).Condition = () => this.Card.IsFlipped;
        }

        public override void AddSideTriggers()
        {
            if (!this.Card.IsFlipped)
            {
                this.SideTriggers.Add(AddStartOfTurnTrigger(this.TurnTaker, FlipToBackIfApplicableResponse, TriggerType.FlipCard));
                this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, DealDamageResponse, TriggerType.DealDamage));

                if (GameController.Game.IsAdvanced)
                {
                    // On Advanced, damage whose source is a citizen is increased by 1, but only
                    // while the front side is up.
                    this.SideTriggers.Add(this.AddIncreaseDamageTrigger(delegate (DealDamageAction dealDamage) { return dealDamage.DamageSource.IsCitizen; }, 1));
                }
            }
            else
            {
                // Prevent all damage dealt to Citizen Dawn.
                // At the start of Citizen Dawn's turn, if enough Citizens are in play,
                // Citizen Dawn flips back.
                this.SideTriggers.Add(this.AddImmuneToDamageTrigger(delegate (DealDamageAction dealDamage) { return dealDamage.Target == this.CharacterCard; }));
                this.SideTriggers.Add(AddStartOfTurnTrigger(this.TurnTaker, FlipToFrontIfApplicableResponse, TriggerType.FlipCard));
                // The back side plays the top villain card at each end of her turn.
                this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, PlayTheTopCardOfTheVillainDeckResponse, TriggerType.PlayCard));
            }

            // Added outside the if/else, so destruction defeats her on either side.
            this.AddDefeatedIfDestroyedTriggers();
        }

        /// <summary>
        /// Play does nothing beyond a single yield.
        /// </summary>
        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Ranking 1 picks the highest-HP hero target and the amount is this.H minus 2; e.g. H
            // of 5 deals 3 energy damage.
            IEnumerator damageE = DealDamageToHighestHP(this.Card, 1, c => c.IsHero, this.H - 2, DamageType.Energy);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damageE);
            }
            else
            {
                GameController.ExhaustCoroutine(damageE);
                yield return null;
            }
            yield break;
        }

        private IEnumerator FlipToBackIfApplicableResponse(PhaseChangeAction phaseChange)
        {
            int citizensInTrash = TurnTaker.Trash.Cards.Where(card => card.IsCitizen).Count();
            bool hasFlippedThisGame = GameController.Game.Journal.WasCardFlippedThisGame(this.CharacterCard);
            // Both tests must pass: 5 or more citizens in the trash flip her only if the journal
            // shows no earlier flip, so once she has returned to her front side she stays there
            // however many citizens reach the trash.
            if (citizensInTrash >= 5 && !hasFlippedThisGame)
            {
                IEnumerator messageE = GameController.SendMessageAction("Citizen Dawn merges with the power of the sun!", Priority.High, GetCardSource());
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(messageE);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(messageE);
                    yield return null;
                }
                Log.Debug(LogName.MegaComputer, "Citizen Dawn merges with the power of the sun!");
                IEnumerator flipCardE = this.FlipCard(this);
                if (base.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(flipCardE);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(flipCardE);
                    yield return null;
                }
            }
            yield break;
        }

        private IEnumerator FlipToFrontIfApplicableResponse(PhaseChangeAction phaseChange)
        {
            int citizensInPlay = GameController.FindCardsWhere(card => card.IsCitizen && card.IsInPlay, true).Count();
            // The threshold is Game.H minus 1 normally and Game.H plus 1 on Advanced; e.g. Game.H
            // of 4 needs 3 citizens in play normally and 5 on Advanced.
            int amountRequiredToFlip = GameController.Game.IsAdvanced ? GameController.Game.H + 1 : GameController.Game.H - 1;
            if (citizensInPlay >= amountRequiredToFlip)
            {
                IEnumerator messageE = GameController.SendMessageAction("Citizen Dawn merged with the sun for as long as she could. She returns to her normal form.", Priority.Low, GetCardSource(), null, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(messageE);
                }
                else
                {
                    GameController.ExhaustCoroutine(messageE);
                    yield return null;
                }
                Log.Debug(LogName.MegaComputer, "Citizen Dawn merged with the sun for as long as she could. She returns to her normal form.");
                // Flipping back to the front side rebuilds the triggers, but
                // FlipToBackIfApplicableResponse will not flip her again this game because the
                // journal now records a flip.
                IEnumerator flipCardE = FlipCard(this);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(flipCardE);
                }
                else
                {
                    GameController.ExhaustCoroutine(flipCardE);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
