/*
 * Represents one instance of damage from a source card to a target, with an amount that other
 * actions can change before it resolves. The amount is either fixed or worked out per target by a
 * dynamic function plus stored adjustments, and the original values are kept beside the current
 * ones. When resolved for real it lowers the target's HP and records the damage in the game
 * journal; afterwards it runs any attached status effect responses and, if the target will be
 * destroyed, destroys it. Pretend resolution only logs, and modifiers such as ImmuneToDamageAction
 * change this object's fields directly.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class DealDamageAction : GameAction
    {
        /// <summary>
        /// Stores the amount both as the current fixed amount and as the original, so later changes
        /// leave OriginalAmount as it was.
        /// </summary>
        public DealDamageAction(GameController gameController, Card damageSource, Card target, int amount, DamageType type, bool isIrreducible = false, Func<DealDamageAction, IEnumerator> addStatusEffect = null)
            : base(gameController)
        {
            DamageSource = damageSource;
            _originalTarget = target;
            Target = target;
            _fixedAmount = amount;
            DamageType = type;
            IsIrreducible = isIrreducible;
            CanDealDamage = true;

            _originalAmount = amount;
            OriginalDamageType = type;

            _statusEffects = new List<Func<DealDamageAction, IEnumerator>>();
            if (addStatusEffect != null)
            {
                this.AddStatusEffectResponse(addStatusEffect);
            }

            UnknownDamageType = false;
        }

        /// <summary>
        /// Passes 0 as the fixed amount; once _dynamicAmount is set, Amount reads from the function
        /// whenever it returns a value for the current target and falls back to that 0 otherwise.
        /// </summary>
        public DealDamageAction(GameController gameController, Card damageSource, Card target, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible = false, Func<DealDamageAction, IEnumerator> addStatusEffect = null)
            : this(gameController, damageSource, target, 0, type, isIrreducible, addStatusEffect)
        {
            _dynamicAmount = dynamicAmount;
        }

        public DealDamageAction(CardSource cardSource, Card damageSource, Card target, int amount, DamageType type, bool isIrreducible = false, Func<DealDamageAction, IEnumerator> addStatusEffect = null)
            : this(cardSource.GameController, damageSource, target, amount, type, isIrreducible, addStatusEffect)
        {
            this.CardSource = cardSource;
        }

        public DealDamageAction(CardSource cardSource, Card damageSource, Card target, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible = false, Func<DealDamageAction, IEnumerator> addStatusEffect = null)
            : this(cardSource.GameController, damageSource, target, 0, type, isIrreducible, addStatusEffect)
        {
            this.CardSource = cardSource;
            _dynamicAmount = dynamicAmount;
        }

        /// <summary>
        /// Copies the current Amount into the fixed amount and does not carry over the dynamic
        /// function, so the copy holds a frozen value; the status effect list is the same List
        /// object, so responses added to either are seen by both.
        /// </summary>
        public DealDamageAction(DealDamageAction original)
            : base(original)
        {
            this.DamageSource = original.DamageSource;
            this.Target = original.Target;
            this.DamageType = original.DamageType;
            this._fixedAmount = original.Amount;
            this.IsIrreducible = original.IsIrreducible;
            this.CanDealDamage = original.CanDealDamage;
            this.DidDealDamage = original.DidDealDamage;

            this._originalAmount = original.OriginalAmount;
            this.OriginalDamageType = original.OriginalDamageType;
            this._originalTarget = original.OriginalTarget;
            this._statusEffects = original.StatusEffectResponses;
            this.NumberOfTimesRedirected = original.NumberOfTimesRedirected;
        }

        public int Amount
        {
            get
            {
                // The function is called with the current Target, so redirecting the damage can
                // change the amount; adjustments made through the setter are added on top.
                if (_dynamicAmount != null && _dynamicAmount(this.Target) != null)
                {
                    return _dynamicAmount(this.Target).Value + _dynamicAmountAdjustments;
                }
                return _fixedAmount;
            }
            set
            {
                // For dynamic damage only the difference is stored. Example: the function gives 3
                // and adjustments are 0, so Amount is 3; setting Amount to 5 adds 2, and if the
                // function later gives 4 Amount reads 6.
                if (_dynamicAmount != null && _dynamicAmount(this.Target) != null)
                {
                    this._dynamicAmountAdjustments += value - this.Amount;
                }
                else
                {
                    this._fixedAmount = value;
                }
            }
        }

        /// <summary>
        /// With no dynamic function, returns a closure that ignores its argument and reads Amount
        /// at call time, so later changes to this action show through.
        /// </summary>
        public Func<Card, int?> DynamicAmount
        {
            get
            {
                if (this._dynamicAmount != null)
                {
                    return this._dynamicAmount;
                }

                return (Card target) => { return this.Amount; };
            }
        }

        /// <summary>
        /// Same fallback as DynamicAmount, but the closure reads OriginalAmount.
        /// </summary>
        public Func<Card, int?> DynamicOriginalAmount
        {
            get
            {
                if (this._dynamicAmount != null)
                {
                    return this._dynamicAmount;
                }

                return (Card target) => { return this.OriginalAmount; };
            }
        }

        public int OriginalAmount
        {
            get
            {
                // For dynamic damage this is the raw function result for the current target,
                // without the adjustments that Amount adds.
                if (_dynamicAmount != null && _dynamicAmount(this.Target) != null)
                {
                    return _dynamicAmount(this.Target).Value;
                }
                return _originalAmount;
            }
            
        }

        public bool CanDealDamage { get; set; }

        public Card DamageSource { get; set; }

        public DamageType DamageType { get; set; }

        public DamageType OriginalDamageType { get; private set; }

        public Card OriginalTarget => _originalTarget;

        public bool DidDealDamage { get; private set; }

        public bool IsIrreducible { get; set; }

        public Card Target { get; set; }

        public int NumberOfTimesRedirected { get; set; }

        public List<Func<DealDamageAction, IEnumerator>> StatusEffectResponses => _statusEffects;

        public bool UnknownDamageType { get; set; }

        /// <summary>
        /// Target is assigned before Amount so a dynamic amount is worked out for the new target,
        /// and adjustments are cleared first so the setter measures from the raw function value.
        /// For example, if the function gives 3 and other.Amount is 5, the adjustments become 2.
        /// Original amount, type and target are not copied, and this action keeps its own dynamic
        /// function.
        /// </summary>
        public void CopyValuesFrom(DealDamageAction other)
        {
            this.CardSource = other.CardSource;
            this.DamageSource = other.DamageSource;
            this.Target = other.Target;
            this._dynamicAmountAdjustments = 0;
            this.Amount = other.Amount;
            this.DamageType = other.DamageType;
            this.IsIrreducible = other.IsIrreducible;
            this._statusEffects = other.StatusEffectResponses;
            this.NumberOfTimesRedirected = other.NumberOfTimesRedirected;
        }

        public override void InitiateAction()
        {
            string text = IsPretend ? "PRETEND: " : string.Empty;
            string sourceTitle = this.DamageSource == null ? "null" : this.DamageSource.Title;
            string targetTitle = this.Target == null ? "null" : this.Target.Title;
            Log.Debug(LogName.InitiatedDamage, $"{text}({this.SourceString}) {sourceTitle} initiates {this.Amount} {this.DamageType} damage to {targetTitle}.");
        }

        public override string ToString()
        {
            string source = this.DamageSource == null ? "null" : this.DamageSource.Title;
            string target = this.Target == null ? "null" : this.Target.Title;
            return $"[DealDamageAction: DamageSource={source}, Target={target}, Amount={this.Amount}, DamageType={this.DamageType}]";
        }

        /// <summary>
        /// Targets without HitPoints take nothing. Only a positive Amount lowers HP, sets
        /// DidDealDamage and writes a journal entry; zero or negative amounts are logged and leave
        /// the target unchanged.
        /// </summary>
        protected override IEnumerator DoActionOnSuccess()
        {
            if (this.Target.HitPoints.HasValue)
            {
                if (this.Amount > 0)
                {
                    if (this.DamageSource != null)
                    {
                        Log.Debug(LogName.ResolvedAction, $"{this.DamageSource.Title} deals {this.Target.Definition.Title} {this.Amount} {this.DamageType} damage.");
                    }

                    this.Target.TakeDamage(this.Amount, this.DamageSource, this.DamageType);
                    Log.Debug(LogName.ResolvedAction, $"{this.Target.Definition.Title} is now at {this.Target.HitPoints} HP.");
                    this.DidDealDamage = true;
                }
                else
                {
                    Log.Debug("Damage amount was 0, so no damage was dealt.");
                }

                // Record this damage taken
                if (this.Amount > 0)
                {
                    Card cardSource = this.CardSource != null ? this.CardSource.Card : null;
                    // Passes NumberOfTimesRedirected and the card behind CardSource (null when
                    // there is none) along with the damage details.
                    this.GameController.Game.Journal.RecordDealDamage(this.DamageSource, this.Target, Amount, this.DamageType, cardSource, this.NumberOfTimesRedirected);
                }
            }
            else
            {
                Log.Debug(this.Target.Title + " does not have any HP. Damage fizzles.");
            }
            yield return null;
        }

        /// <summary>
        /// Logs the damage that would occur without touching the target's HP or DidDealDamage.
        /// </summary>
        protected override IEnumerator DoPretendAction()
        {
            if (this.Amount > 0)
            {
                string sourceTitle = this.DamageSource == null ? "UNKNOWN" : this.DamageSource.Title;
                string targetTitle = this.Target == null ? "UNKNOWN" : this.Target.Title; ;

                Log.Debug(LogName.Pretend, $"PRETEND: {sourceTitle} deals {targetTitle} {this.Amount} {this.DamageType} damage.");
                if (this.Target.HitPoints.Value <= 0)
                {
                    Log.Debug(LogName.Pretend, "PRETEND: Less than 0 HP, so kill it.");
                }
            }
            else
            {
                Log.Debug(LogName.Pretend, "PRETEND: Damage amount was 0, so no damage was dealt.");
            }
            yield return null;
        }

        /// <summary>
        /// Status effect responses run first, only in real mode, each to completion and in the
        /// order they were added. Destruction is then tried only when damage was actually dealt and
        /// GameController.WillBeDestroyed reports that the target will be destroyed.
        /// </summary>
        public override IEnumerator RunAfterActionAndBeforeTriggers()
        {
            if (GameController.RealMode)
            {
                foreach (var response in _statusEffects)
                {
                    IEnumerator coroutine = response(this);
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
            if (DidDealDamage && Target != null)
            {
                if (GameController.WillBeDestroyed(Target))
                {
                    // The destruction is credited to the damage source's controller, or to the
                    // target's own controller when the damage has no source; this action is also
                    // passed to DestroyCard.
                    CardSource source = new CardSource(this.GameController.FindCardController(DamageSource ?? Target));
                    IEnumerator coroutine2 = GameController.DestroyCard(
                        this.GameController.FindCardController(Target),
                        null,
                        null,
                        null,
                        this,
                        source
                        );
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine2);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(coroutine2);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Ignored outside real mode, which also covers a response passed to the constructor, so
        /// pretend damage never collects responses.
        /// </summary>
        public void AddStatusEffectResponse(Func<DealDamageAction, IEnumerator> statusEffectResponse)
        {
            if (GameController.RealMode)
            {
                this._statusEffects.Add(statusEffectResponse);
            }
        }

        /// <summary>
        /// False when the damage has no source; otherwise both predicates must match, the first on
        /// the source and the second on the target.
        /// </summary>
        public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            var temp = this.DamageSource != null && first(this.DamageSource) && second(this.Target);
            return temp;
        }

        private int _fixedAmount;

        private int _originalAmount;

        private Card _originalTarget;

        /// <summary>
        /// Offset added to the dynamic function's result; only the Amount setter changes it, and
        /// CopyValuesFrom resets it.
        /// </summary>
        private int _dynamicAmountAdjustments;

        /// <summary>
        /// Null for fixed damage; when set, Amount, OriginalAmount and the Dynamic properties
        /// switch to the function.
        /// </summary>
        private Func<Card, int?> _dynamicAmount;

        private List<Func<DealDamageAction, IEnumerator>> _statusEffects;
    }
}
