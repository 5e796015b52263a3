/*
 * Defines the base for every game action. Each action carries the game controller, an optional
 * source card, pretend and success flags and two identifiers. InitiateAction only logs. DoAction
 * runs DoPretendAction for pretend actions or DoActionOnSuccess for successful real ones. The
 * after-action hooks and the affect queries do nothing by default. Subclasses must supply
 * DoActionOnSuccess and may override the other hooks.
 */
using System;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller
{
    public abstract class GameAction
    {
        /// <summary>
        /// A new action starts successful and real, gets a fresh Guid and takes the next
        /// ActionIdentifier from the shared counter, so the very first action gets 0.
        /// </summary>
        public GameAction(GameController gameController)
        {
            this.GameController = gameController;
            this.IsSuccessful = true;
            this.IsPretend = false;
            this.InstanceIdentifier = Guid.NewGuid();
            this.ActionIdentifier = GameAction.TotalNumberOfActions++;
        }

        /// <summary>
        /// cardSource must not be null, because its GameController is read before anything else.
        /// </summary>
        public GameAction(CardSource cardSource)
            : this(cardSource.GameController)
        {
            this.CardSource = cardSource;
        }

        /// <summary>
        /// A copy shares the original's InstanceIdentifier but receives a new ActionIdentifier: the
        /// Guid ties copies to one logical action while the number keeps them apart.
        /// IgnoreBlockers, Responders, ShowOutput and DecisionSources are not copied.
        /// </summary>
        public GameAction(GameAction original)
        {
            this.GameController = original.GameController;
            this.CardSource = original.CardSource;
            this.IsSuccessful = original.IsSuccessful;
            this.IsPretend = original.IsPretend;
            this.InstanceIdentifier = original.InstanceIdentifier;
            this.ActionIdentifier = GameAction.TotalNumberOfActions++;
        }

        public CardSource CardSource { get; protected set; }

        public GameController GameController { get; private set; }

        public Func<Card, bool> IgnoreBlockers { get; set; }

        public Guid InstanceIdentifier { get; private set; }

        public bool IsPretend { get; set; }

        public bool IsSuccessful { get; set; }

        public string PretendString
        {
            get
            {
                // Prefix for log text: "PRETEND: " for pretend actions, empty otherwise.
                return (!this.IsPretend) ? string.Empty : "PRETEND: ";
            }
        }

        public Func<ITrigger, bool> Responders { get; set; }

        /// <summary>
        /// Names the source for messages: the card title, or "GameController" when there is no
        /// source card.
        /// </summary>
        public string SourceString
        {
            get
            {
                if (this.CardSource != null)
                {
                    string text = CardSource.Card.Title;
                    Card card = CardSource.Card;
                    // For an innate power the first body line is appended, giving the title, then
                    // "'s ", then that line.
                    if (IsInnatePower(card))
                    {
                        text = text + "'s " + card.Definition.Body.FirstOrDefault();
                    }
                    return text;
                }
                return "GameController";
            }
        }

        /// <summary>
        /// True only for an unflipped hero character card whose definition has at least one body
        /// line.
        /// </summary>
        protected virtual bool IsInnatePower(Card card)
        {
            var flag = card.IsHero;
            flag &= card.IsCharacter;
            flag &= !card.IsFlipped;
            flag &= card.Definition.Body != null;
            flag &= card.Definition.Body.Count() > 0;
            return flag;
        }

        public bool UseUnityCoroutines
        {
            get
            {
                return this.GameController.UseUnityCoroutines;
            }
        }

        public virtual bool WillDrawCards
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsRedundant
        {
            get
            {
                return false;
            }
        }

        public int ActionIdentifier { get; private set; }

        public bool? ShowOutput { get; set; }

        public IEnumerable<IDecision> DecisionSources { get; set; }

        /// <summary>
        /// The decision maker of the source card's controller, or null when the action has no
        /// source card.
        /// </summary>
        public HeroTurnTakerController DecisionMaker
        {
            get
            {
                if (this.CardSource != null)
                {
                    return this.CardSource.CardController.DecisionMaker;
                }
                return null;
            }
        }

        /// <summary>
        /// This is the method that performs the actions.
        /// </summary>
        public IEnumerator DoAction()
        {
            // Pretend wins over success: a pretend action runs DoPretendAction even if
            // IsSuccessful is false, and a real action that is not successful does nothing.
            if (this.IsPretend)
            {
                IEnumerator pretendEnumerator = this.DoPretendAction();
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(pretendEnumerator);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(pretendEnumerator);
                    yield return null;
                }
            }
            else if (this.IsSuccessful)
            {
                IEnumerator e = this.DoActionOnSuccess();
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(e);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// Only logs; pretend starts and real starts go to separate log names.
        /// </summary>
        public virtual void InitiateAction()
        {
            if (this.IsPretend)
            {
                Log.Debug(LogName.Pretend, "Pretend Initiate Action: " + ToString());
            }
            else
            {
                Log.Debug(LogName.InitiatedAction, "Initiate Action: " + ToString());
            }
        }

        protected abstract IEnumerator DoActionOnSuccess();

        /// <summary>
        /// The default pretend behaviour only logs and changes no state.
        /// </summary>
        protected virtual IEnumerator DoPretendAction()
        {
            Log.Debug(LogName.Pretend, "Pretend action: " + ToString());
            yield return null;
            yield break;
        }

        public virtual IEnumerator RunAfterActionAndBeforeTriggers()
        {
            yield return null;
            yield break;
        }

        public virtual IEnumerator RunAfterActionAndAfterTriggers()
        {
            yield return null;
            yield break;
        }

        /// <summary>
        /// Both affect queries return null unless a subclass overrides them.
        /// </summary>
        public virtual bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            return null;
        }

        public virtual bool? DoesFirstTurnTakerAffectSecondTurnTaker(Func<TurnTaker, bool> first, Func<TurnTaker, bool> second)
        {
            return null;
        }

        /// <summary>
        /// Shared across all instances and bumped by every constructor except the one taking a
        /// CardSource, which bumps it through the constructor it chains to.
        /// </summary>
        public static int TotalNumberOfActions = 0;
    }
}
