/*
 * Grants the character card immunity to the damage type it was most recently dealt, counting only
 * damage that landed after this card was last played. A before-damage trigger reads that type from
 * the game journal and cancels matching damage. An after-damage trigger announces the newly
 * adopted type. Both triggers and the two status strings act only for the first or only copy of
 * the card in play. Because the type is read before the new hit is recorded, the first hit after
 * play is not blocked by this card and instead sets the type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class AdaptivePlatingSubroutineCardController : CardController
    {
        public AdaptivePlatingSubroutineCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The two status strings exclude each other. This one shows while no damage has
            // reached the character card since this card's latest play, and the next one shows
            // once a type has been recorded.
            this.SpecialStringMaker.ShowSpecialString(() => "Omnitron has been dealt no damage since " + this.Card.Title + " entered play.", () => true).Condition = () => base.CharacterCard.IsInPlayAndNotUnderCard && IsFirstOrOnlyCopyOfThisCardInPlay() && !GetDamageTypeThatOmnitronIsImmuneTo().HasValue;
            this.SpecialStringMaker.ShowSpecialString(() => "Omnitron is currently immune to " + GetDamageTypeThatOmnitronIsImmuneTo() + " damage.", () => true, () => new Card[]{this.CharacterCard } ).Condition = () => base.CharacterCard.IsInPlayAndNotUnderCard && IsFirstOrOnlyCopyOfThisCardInPlay() && GetDamageTypeThatOmnitronIsImmuneTo().HasValue;
        }

        public override void AddTriggers()
        {
            // This runs before the damage resolves, so it compares the incoming type with the type
            // recorded from the previous hit, not from this one.
            this.AddTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard, (DealDamageAction dealDamage) => this.ImmuneResponse(dealDamage), TriggerType.ImmuneToDamage, TriggerTiming.Before);
            // This runs only after damage was actually dealt, which matches the journal lookup
            // below that ignores entries with a zero amount.
            this.AddTrigger((DealDamageAction dealDamage) => this.CharacterCard.IsInPlayAndNotUnderCard && dealDamage.Target == this.CharacterCard && dealDamage.DidDealDamage, (DealDamageAction dealDamage) => this.WarningMessageResponse(dealDamage), TriggerType.Hidden, TriggerTiming.After);
        }

        public override IEnumerator Play()
        {
            // The card has no on-play effect; its behavior comes from the triggers and the journal
            // lookup.
            yield break;
        }

        private IEnumerator WarningMessageResponse(DealDamageAction dealDamage)
        {
            if (IsFirstOrOnlyCopyOfThisCardInPlay())
            {
                IEnumerator message = this.GameController.SendMessageAction("Omnitron used Adaptive Plating Subroutine to become immune to " + dealDamage.DamageType + " damage.", Priority.High, this.GetCardSource(), null, false);
                // UseUnityCoroutines chooses between yielding to the engine's coroutine runner and
                // draining the coroutine synchronously; the same pattern recurs below.
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(message);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(message);
                }
                Log.Debug("Omnitron used Adaptive Plating Subroutine to become immune to " + dealDamage.DamageType + " damage. ");
            }
        }

        private IEnumerator ImmuneResponse(DealDamageAction dealDamage)
        {
            DamageType? previousType = GetDamageTypeThatOmnitronIsImmuneTo();
            // Example: after the card is played, 3 fire damage lands, so fire is returned and a
            // later fire hit is cancelled. A 2 cold hit is not cancelled, and once it lands cold
            // replaces fire.
            if (previousType.HasValue && IsFirstOrOnlyCopyOfThisCardInPlay() && dealDamage.DamageType == previousType.Value)
            {
                IEnumerator immuneE = this.ImmuneToDamage(dealDamage);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(immuneE);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(immuneE);
                }
            }
        }

        private DamageType? GetDamageTypeThatOmnitronIsImmuneTo()
        {
            // This finds the latest damage entry with a positive amount aimed at the character
            // card. It may predate this card's play, which the index comparison below rules out.
            DealDamageJournalEntry mrdde = this.GameController.Game.Journal.MostRecentDealDamageEntry((DealDamageJournalEntry dde) => dde.TargetCard == this.CharacterCard && dde.Amount > 0);
            // Uses the most recent play entry of this card found in the journal.
            PlayCardJournalEntry pcje = (from e in this.GameController.Game.Journal.QueryJournalEntries<PlayCardJournalEntry>((PlayCardJournalEntry e) => e.CardPlayed == this.Card) select e).LastOrDefault<PlayCardJournalEntry>();
            if (pcje != null)
            {
                int? ddeIndex = GameController.Game.Journal.GetEntryIndex(mrdde);
                int? pcjeIndex = GameController.Game.Journal.GetEntryIndex(pcje);
                // Only damage recorded after the latest play counts. If either entry has no index,
                // or the damage came first, no immunity applies.
                if (ddeIndex.HasValue && pcjeIndex.HasValue && ddeIndex > pcjeIndex)
                {
                    return new DamageType?(mrdde.DamageType);
                }
            }
            return null;
        }
    }
}
