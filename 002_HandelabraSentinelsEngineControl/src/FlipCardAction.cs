/*
 * Flips a card between its front and back sides as a game action, and surrounds the flip with the
 * card controller's before-flip and after-flip response coroutines. The before response and the
 * flip itself run in DoActionOnSuccess, which then records the flip in the game journal along with
 * the card responsible for it. The after response runs separately in
 * RunAfterActionAndBeforeTriggers. Depending on UseUnityCoroutines, each coroutine is either
 * handed to Unity or drained at once.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	/// <summary>
	/// EventController class for the action of flipping a card.
	/// </summary>
	public class FlipCardAction : GameAction
	{
		public FlipCardAction (GameController gameController, CardController target, GameAction actionSource) : base (gameController)
		{
			this.CardToFlip = target;
			this.ActionSource = actionSource;
		}

		public FlipCardAction(CardSource cardSource, CardController target, GameAction actionSource)
			: this(cardSource.GameController, target, actionSource)
		{
			this.CardSource = cardSource;
		}

		public CardController CardToFlip {
			get;
			private set;
		}

		public GameAction ActionSource {
			get;
			private set;
		}

		/// <summary>
		/// Initiating stage.
		/// </summary>
		public override void InitiateAction ()
		{
			Log.Debug (LogName.InitiatedAction, this.CardToFlip.Card.Title + " is going to flip.");
		}

		public override string ToString ()
		{
			return string.Format ("[FlipCardAction: Source={0}, CardToFlip={1}]", this.SourceString, CardToFlip.Card.Title);
		}

		/// <summary>
		/// Action execution.
		/// </summary>
		protected override IEnumerator DoActionOnSuccess ()
		{
			// The before response runs to completion before the flip, so it still sees the card's
			// old side.
			IEnumerator before = this.CardToFlip.BeforeFlipCardImmediateResponse();
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (before);
			} else {
				base.GameController.ExhaustCoroutine (before);
				yield return null;
			}

			// This toggles rather than setting a side, so two flips return the card to its front.
			this.CardToFlip.Card.SetFlipped(!this.CardToFlip.Card.IsFlipped);

			// The journal's source card comes first from this action's own CardSource, then from
			// the CardSource of ActionSource; if neither exists it stays null.
			Card source = null;
			if (this.CardSource != null)
			{  
				source = this.CardSource.Card;
			}
			else if (this.ActionSource != null && this.ActionSource.CardSource != null)
			{
				source = this.ActionSource.CardSource.Card;
			}
			this.GameController.Game.Journal.RecordFlipCard(this.CardToFlip.Card, source); 

			string frontBack = this.CardToFlip.Card.IsFlipped ? "back" : "front";
			Log.Debug (LogName.ResolvedAction, string.Format("{0} was flipped to its {1} side.", this.CardToFlip.Card.Title, frontBack));
		}

		/// <summary>
		/// Override for defining runs from the RunAfterActionAndBeforeTriggers stage.
		/// </summary>
		public override IEnumerator RunAfterActionAndBeforeTriggers ()
		{
			IEnumerator after = this.CardToFlip.AfterFlipCardImmediateResponse();
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (after);
			} else {
				base.GameController.ExhaustCoroutine (after);
				yield return null;
			}
		}
	}
}
