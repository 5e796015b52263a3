/*
 * Represents one game card: it is built from a CardDefinition and owned by a TurnTaker, and it
 * holds its changing state (hit points, maximum HP, flipped and face-up flags, current location,
 * play order). Static facts such as keywords, powers and abilities are read from the definition.
 * Nearly every classification property goes through DoKeywordsContain, which reads the flipped or
 * unflipped keyword list and matches nothing while the card sits under another card. The card owns
 * two locations of its own, next to it and under it, that other cards can occupy. GainHP,
 * SetMaximumHP and SetFaceUp also record their change in the owner's game journal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Model
{
    /// <summary>
    /// The definition field is NonSerialized, so a deserialized card must get its definition back
    /// through SetDefinition before any Definition-based property is read.
    /// </summary>
    [Serializable]
    public class Card
    {
        /// <summary>
        /// Starting HP and maximum HP both come from the definition's nullable HitPoints, so a
        /// definition without HP yields a card that is not a target. Location is left unassigned
        /// here, and every location-based property, IsUnderCard included, needs it set first.
        /// </summary>
        public Card(CardDefinition definition, TurnTaker owner, int instanceIndex)
        {
            Identifier = definition.Identifier;
            _definition = definition;
            Owner = owner;
            HitPoints = definition.HitPoints;
            MaximumHitPoints = definition.HitPoints;
            // Each card gets its own next-to and under locations, and both are registered in
            // _locations so that FindLocationsWhere can search them.
            NextToLocation = new Location(this, LocationName.NextToCard);
            UnderLocation = new Location(this, LocationName.UnderCard);
            _locations.Add(NextToLocation);
            _locations.Add(UnderLocation);
            InstanceIndex = instanceIndex;
        }

        /// <summary>
        /// Selects which entry of the definition's MagicNumbers list this copy uses; see
        /// MagicNumber.
        /// </summary>
        public int InstanceIndex { get; private set; }

        /// <summary>
        /// Null means the card is not a target; IsTarget needs both this and MaximumHitPoints to be
        /// non-null.
        /// </summary>
        public int? HitPoints { get; private set; }

        public string Identifier { get; private set; }

        public bool IsFlipped { get; private set; }

        public bool IsFaceUp { get; private set; }

        /// <summary>
        /// Public setter with no journal record; moving a card changes IsInDeck, IsInPlay,
        /// IsUnderCard and, through IsUnderCard, all keyword and target checks.
        /// </summary>
        public Location Location { get; set; }

        public int? MaximumHitPoints { get; private set; }

        public Location NextToLocation { get; private set; }

        public TurnTaker Owner { get; private set; }

        public int? PlayIndex { get; set; }

        public Location UnderLocation { get; private set; }

        /// <summary>
        /// Read through the settable field so that SetDefinition can replace it at runtime.
        /// </summary>
        public CardDefinition Definition
        {
            get { return _definition; }
        }

        public bool HasNemesisIcons
        {
            get
            {
                return Definition.HasNemesisIcons;
            }
        }

        /// <summary>
        /// A card under another card reports no powers, but NumberOfPowers still counts the
        /// definition's powers regardless of location.
        /// </summary>
        public bool HasPowers
        {
            get { return !IsUnderCard && Definition.HasPowers; }
        }

        public int NumberOfPowers
        {
            get { return Definition.Powers.Count(); }
        }

        /// <summary>
        /// Picks the entry at InstanceIndex, so copies of one definition can carry different
        /// numbers. With MagicNumbers {2, 3}, index 1 gives 3 and index 2 gives null; a definition
        /// with no list also gives null.
        /// </summary>
        public int? MagicNumber
        {
            get
            {
                if (Definition.MagicNumbers != null && Definition.MagicNumbers.Count() > InstanceIndex)
                {
                    return Definition.MagicNumbers.ElementAt(InstanceIndex);
                }
                return null;
            }
        }

        /// <summary>
        /// True only for an unflipped, real character card whose owner's identifier is exactly
        /// "TheEnnead".
        /// </summary>
        public bool IsActiveEnneadCharacter
        {
            get
            {
                return (IsCharacter && IsRealCard && !IsFlipped && Owner.Identifier == "TheEnnead");
            }
        }

        public bool IsBurst
        {
            get { return DoKeywordsContain("burst"); }
        }

        public bool IsCharacter
        {
            get { return Definition.IsCharacter; }
        }

        public bool IsCitizen
        {
            get { return DoKeywordsContain("citizen"); }
        }

        public bool IsComponent
        {
            get { return DoKeywordsContain("component"); }
        }

        public bool IsDevice
        {
            get { return DoKeywordsContain("device"); }
        }

        public bool IsDreadnaught
        {
            get { return DoKeywordsContain("dreadnaught"); }
        }

        public bool IsDrone
        {
            get { return DoKeywordsContain("drone"); }
        }

        /// <summary>
        /// Deck kind comes from the owner's deck definition, not the card's own definition, so the
        /// owner must be set.
        /// </summary>
        public bool IsEnvironment
        {
            get { return ParentDeck.Kind == DeckDefinition.DeckKind.Environment; }
        }

        public bool IsEquipment
        {
            get { return DoKeywordsContain("equipment"); }
        }

        public bool IsFlagship
        {
            get { return DoKeywordsContain("flagship"); }
        }

        public bool IsTrap
        {
            get { return DoKeywordsContain("trap"); }
        }

        public bool IsHero
        {
            get { return ParentDeck.Kind == DeckDefinition.DeckKind.Hero; }
        }

        public bool IsMechanicalGolem
        {
            get { return DoKeywordsContain("mechanical golem"); }
        }

        public bool IsVictim
        {
            get { return DoKeywordsContain("victim"); }
        }

        public bool IsVat
        {
            get { return DoKeywordsContain("vat"); }
        }

        public bool IsRat
        {
            get { return DoKeywordsContain("rat"); }
        }

        public bool IsAmmo
        {
            get { return DoKeywordsContain("ammo"); }
        }

        public bool IsGun
        {
            get { return DoKeywordsContain("gun"); }
        }

        public bool IsInDeck
        {
            get { return Location.Name == LocationName.Deck; }
        }

        public bool IsInPlay
        {
            get { return Location.IsInPlay; }
        }

        /// <summary>
        /// Checks the location name directly, only play area or next-to-card, unlike IsInPlay,
        /// which defers to the location's own IsInPlay.
        /// </summary>
        public bool IsInPlayAndNotUnderCard
        {
            get { return Location.Name == LocationName.PlayArea || Location.Name == LocationName.NextToCard; }
        }

        public bool IsInHand
        {
            get { return Location.Name == LocationName.Hand; }
        }

        public bool IsInTrash
        {
            get { return Location.Name == LocationName.Trash; }
        }

        /// <summary>
        /// Any card that is not one-shot counts as a keeper, including one under another card,
        /// since keyword checks fail there.
        /// </summary>
        public bool IsKeeper
        {
            get { return !IsOneShot; }
        }

        public bool IsOneShot
        {
            get { return DoKeywordsContain("one-shot"); }
        }

        public bool IsLimited
        {
            get { return DoKeywordsContain("limited"); }
        }

        public bool IsMinion
        {
            get { return DoKeywordsContain("minion"); }
        }

        public bool IsMode
        {
            get { return DoKeywordsContain("mode"); }
        }

        public bool IsModule
        {
            get { return DoKeywordsContain("module"); }
        }

        public bool IsOngoing
        {
            get { return DoKeywordsContain("ongoing"); }
        }

        public bool IsRelic
        {
            get { return DoKeywordsContain("relic"); }
        }

        public bool IsCultist
        {
            get { return DoKeywordsContain("cultist"); }
        }

        public bool IsSpell
        {
            get { return DoKeywordsContain("spell"); }
        }

        /// <summary>
        /// A card under another card stops being a target even with HP set; RemoveTarget or
        /// SetHitPoints(null) also ends targethood.
        /// </summary>
        public bool IsTarget
        {
            get
            {
                return !IsUnderCard
                    && HitPoints != null
                    && MaximumHitPoints != null;
            }
        }

        /// <summary>
        /// True when HP equals maximum HP, which also holds for a card that is not a target.
        /// </summary>
        public bool IsAtMaximumHP
        {
            get { return HitPoints == MaximumHitPoints; }
        }

        public bool IsThorathian
        {
            get { return DoKeywordsContain("thorathian"); }
        }

        public bool IsUnderCard
        {
            get { return Location.Name == LocationName.UnderCard; }
        }

        public bool IsVillain
        {
            get { return ParentDeck.Kind == DeckDefinition.DeckKind.Villain; }
        }

        public bool IsCover
        {
            get { return DoKeywordsContain("cover"); }
        }

        public bool IsTimePortal
        {
            get { return DoKeywordsContain("time portal"); }
        }

        public bool IsDrug
        {
            get { return DoKeywordsContain("drug"); }
        }

        public bool IsFowl
        {
            get { return DoKeywordsContain("fowl"); }
        }

        public bool IsCohort
        {
            get { return DoKeywordsContain("cohort"); }
        }

        public bool IsPrimevalLimb
        {
            get { return DoKeywordsContain("primeval limb"); }
        }

        /// <summary>
        /// Infection is detected by a card whose identifier is exactly "Infection" sitting in this
        /// card's next-to location.
        /// </summary>
        public bool IsInfected
        {
            get { return (!IsUnderCard && NextToLocation.Cards.Any(c => c.Identifier == "Infection")); }
        }

        public bool IsDemon
        {
            get { return DoKeywordsContain("demon"); }
        }

        public bool IsVoodooPin
        {
            get { return DoKeywordsContain("voodoo pin"); }
        }

        public bool IsZombie
        {
            get { return DoKeywordsContain("zombie"); }
        }

        public bool IsDiversion
        {
            get { return DoKeywordsContain("diversion"); }
        }

        public bool IsClue
        {
            get { return DoKeywordsContain("clue"); }
        }

        public bool IsAnomaly
        {
            get { return DoKeywordsContain("anomaly"); }
        }

        public bool IsAgent
        {
            get { return DoKeywordsContain("agent"); }
        }

        public bool IsInmate
        {
            get { return DoKeywordsContain("inmate"); }
        }

        public bool IsBounty
        {
            get { return DoKeywordsContain("bounty"); }
        }

        public DeckDefinition ParentDeck
        {
            get { return Owner.DeckDefinition; }
        }

        /// <summary>
        /// A promo title takes precedence over the regular title when the definition has one.
        /// </summary>
        public string Title
        {
            get { return Definition.PromoTitle ?? Definition.Title; }
        }

        public bool IsPromoCard
        {
            get { return Definition.PromoIdentifier != null; }
        }

        public bool IsGunman
        {
            get { return DoKeywordsContain("gunman"); }
        }

        public bool IsStyle
        {
            get { return DoKeywordsContain("style"); }
        }

        public bool IsTool
        {
            get { return DoKeywordsContain("tool"); }
        }

        public bool IsUnderboss
        {
            get { return DoKeywordsContain("underboss"); }
        }

        public bool IsThug
        {
            get { return DoKeywordsContain("thug"); }
        }

        public bool IsTreasure
        {
            get { return DoKeywordsContain("treasure"); }
        }

        public bool IsTrial
        {
            get { return DoKeywordsContain("trial"); }
        }

        public bool IsInstrument
        {
            get { return DoKeywordsContain("instrument"); }
        }

        public bool IsMelody
        {
            get { return DoKeywordsContain("melody"); }
        }

        public bool IsHarmony
        {
            get { return DoKeywordsContain("harmony"); }
        }

        public bool IsRhythm
        {
            get { return DoKeywordsContain("rhythm"); }
        }

        public bool IsDistortion
        {
            get { return DoKeywordsContain("distortion"); }
        }

        public bool IsProjection
        {
            get { return DoKeywordsContain("projection"); }
        }

        /// <summary>
        /// True once HP is zero or below, which TakeDamage can produce, e.g. 3 HP taking 5 leaves
        /// -2.
        /// </summary>
        public bool WillBeDestroyed
        {
            get { return HitPoints != null && HitPoints.Value <= 0; }
        }

        public bool IsRealCard
        {
            get { return Definition.IsRealCard; }
        }

        public bool IsElemental
        {
            get { return DoKeywordsContain("elemental"); }
        }

        public bool IsPlating
        {
            get { return DoKeywordsContain("plating"); }
        }

        public bool IsCrew
        {
            get { return DoKeywordsContain("crew"); }
        }

        /// <summary>
        /// Under another card nothing matches; otherwise a flipped card is checked against
        /// FlippedKeywords and an unflipped one against Keywords.
        /// </summary>
        public bool DoKeywordsContain(string keyword)
        {
            return !IsUnderCard 
                && (IsFlipped
                    ? Definition.FlippedKeywords.Contains(keyword)
                    : Definition.Keywords.Contains(keyword));
        }

        /// <summary>
        /// True on the first keyword that matches; an empty sequence gives false.
        /// </summary>
        public bool DoKeywordsContain(IEnumerable<string> keywords)
        {
            foreach (var keyword in keywords)
            {
                if (DoKeywordsContain(keyword))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the two locations created in the constructor are searched.
        /// </summary>
        public IEnumerable<Location> FindLocationsWhere(Func<Location, bool> where)
        {
            return _locations.Where(where);
        }

        /// <summary>
        /// Healing is capped at the missing HP. With 8 of 10 HP and amount 5, diff is 2, so 2 is
        /// added and 2 is recorded in the journal; at full HP, or with a non-positive amount, only
        /// a warning is logged.
        /// </summary>
        public void GainHP(Card sourceCard, int amount)
        {
            if (IsTarget)
            {
                // If SetMaximumHP has lowered the maximum below current HP, diff is negative, so
                // amount is reduced to it and then rejected as not positive.
                var diff = MaximumHitPoints.Value - HitPoints.Value;
                if (amount > diff)
                {
                    Log.Warning("GainHP with amount (" + amount + ") exceeds maximum HP, reducing to " + diff + ".");
                    amount = diff;
                }
                if (amount > 0)
                {
                    HitPoints = HitPoints + amount;
                    Owner.Game.Journal.RecordGainHP(sourceCard, this, amount);
                }
                else
                {
                    Log.Warning("Card.GainHP not doing anything with 0 amount.");
                }
            }
            else
            {
                Log.Error("Card received a GainHP call but it isn't a target: " + this);
            }
        }

        /// <summary>
        /// Returns null when the index is at or past the end; the index must not be negative,
        /// because ElementAt throws on it.
        /// </summary>
        public string GetIncapacitatedAbilityDescription(int powerIndex)
        {
            if (Definition.IncapacitatedAbilities.Count() > powerIndex)
            {
                return Definition.IncapacitatedAbilities.ElementAt(powerIndex);
            }
            return null;
        }

        /// <summary>
        /// The key only has to exist; abilityIndex must be smaller than
        /// GetNumberOfActivatableAbilities(abilityKey), or ElementAt throws.
        /// </summary>
        public string GetActivatableAbilityDescription(string abilityKey, int abilityIndex = 0)
        {
            if (Definition.ActivatableAbilities.Any(aad => aad.Name == abilityKey))
            {
                return Definition.ActivatableAbilities.Where(aad => aad.Name == abilityKey).ElementAt(abilityIndex).Text;
            }
            return null;
        }

        /// <summary>
        /// Same bounds rule as the incapacitated lookup: null past the end, exception for a
        /// negative index.
        /// </summary>
        public string GetPowerDescription(int powerIndex)
        {
            if (Definition.Powers.Count() > powerIndex)
            {
                return Definition.Powers.ElementAt(powerIndex);
            }
            return null;
        }

        /// <summary>
        /// Clearing both values makes IsTarget false; calling it on a non-target logs an error and
        /// changes nothing.
        /// </summary>
        public void RemoveTarget()
        {
            if (IsTarget)
            {
                HitPoints = null;
                MaximumHitPoints = null;
            }
            else
            {
                Log.Error("Card received a RemoveTarget call but it isn't a target: " + this);
            }
        }

        /// <summary>
        /// Copies the maximum straight into HP without a journal record; a null maximum leaves HP
        /// null.
        /// </summary>
        public void RestoreHPToMaximum()
        {
            HitPoints = MaximumHitPoints;
        }

        /// <summary>
        /// Swapping the definition changes keywords, powers, title and every other derived property
        /// at once, but keeps the current HP values.
        /// </summary>
        public void SetDefinition(CardDefinition definition)
        {
            _definition = definition;
        }

        /// <summary>
        /// Changes which keyword list DoKeywordsContain reads and records nothing in the journal.
        /// </summary>
        public void SetFlipped(bool flipped)
        {
            IsFlipped = flipped;
        }

        /// <summary>
        /// Records the change in the journal, passing this card in both arguments.
        /// </summary>
        public void SetFaceUp(bool faceUp)
        {
            IsFaceUp = faceUp;
            Owner.Game.Journal.RecordFlipCard(this, this);
        }

        public void SetHitPoints(int? amount)
        {
            HitPoints = amount;
        }

        /// <summary>
        /// With alsoSetHP false, current HP stays as it is even above the new maximum, e.g. 8 HP
        /// with SetMaximumHP(5, false) leaves 8 of 5.
        /// </summary>
        public void SetMaximumHP(int amount, bool alsoSetHP)
        {
            MaximumHitPoints = amount;
            if (alsoSetHP)
            {
                HitPoints = amount;
            }
            Owner.Game.Journal.RecordChangeMaximumHP(this, amount, alsoSetHP);
        }

        /// <summary>
        /// Subtracts with no lower bound and records nothing in the journal; the caller checks
        /// WillBeDestroyed afterwards.
        /// </summary>
        public void TakeDamage(int amount, Card source, DamageType damageType)
        {
            if (IsTarget)
            {
                if (amount > 0)
                {
                    HitPoints = HitPoints - amount;
                }
                else
                {
                    Log.Warning("Card.TakeDamage not doing anything with 0 amount");
                }
            }
            else
            {
                Log.Error("Card received a TakeDamage call but it isn't a target: " + this);
            }
        }

        /// <summary>
        /// Next-to and under contents are appended on indented new lines only when those locations
        /// hold cards.
        /// </summary>
        public override string ToString()
		{
            string next = NextToLocation.IsEmpty ? string.Empty : "\n\t\t\t\t" + NextToLocation.ToString();
            string under = UnderLocation.IsEmpty ? string.Empty : "\n\t\t\t\t" + UnderLocation.ToString();
			return string.Format ("[Card: Identifier={0}, InstanceIndex={1}, HitPoints={2}, MaximumHitPoints={3}, PlayIndex={4}, IsFlipped={5}, IsFaceUp={6}, NextTo={7}, Under={8}]", Identifier, InstanceIndex, HitPoints, MaximumHitPoints, PlayIndex, IsFlipped, IsFaceUp, next, under);
		}

        public bool HasActivatableAbility(string abilityKey)
        {
            return Definition.ActivatableAbilities.Any(aad => aad.Name == abilityKey);
        }

        /// <summary>
        /// A null key counts every activatable ability; otherwise only those whose name matches.
        /// </summary>
        public int GetNumberOfActivatableAbilities(string abilityKey = null)
        {
            if (abilityKey == null)
            {
                return Definition.ActivatableAbilities.Count();
            }
            return Definition.ActivatableAbilities.Where(aad => aad.Name == abilityKey).Count();
        }

        /// <summary>
        /// Not serialized, so SetDefinition must restore it after deserialization.
        /// </summary>
        [NonSerialized]
        private CardDefinition _definition;

        /// <summary>
        /// Filled by the constructor with this card's next-to and under locations.
        /// </summary>
        private List<Location> _locations = new List<Location>();
    }
}
