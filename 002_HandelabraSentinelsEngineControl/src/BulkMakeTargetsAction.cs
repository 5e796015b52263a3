/*
 * Describes a game action that turns a batch of cards into targets. It keeps the cards and a
 * per-card maximum-HP function, and applies them only when the action succeeds. Both constructors
 * store the sequence without copying it. ToString and DoActionOnSuccess each enumerate it, so a
 * deferred query is evaluated again each time.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller
{
	public class BulkMakeTargetsAction : GameAction
	{
		public IEnumerable<Card> CardsToMakeTargets { get; private set; }
		public Func<Card, int> MaximumHitPoints { get; private set; }
		public BulkMakeTargetsAction(GameController gameController, IEnumerable<Card> cards, Func<Card, int> maxHP) : base(gameController)
		{
			this.CardsToMakeTargets = cards;
			this.MaximumHitPoints = maxHP;
		}
		public BulkMakeTargetsAction(CardSource cardSource, IEnumerable<Card> cards, Func<Card, int> maxHP) : this(cardSource.GameController, cards, maxHP)
		{
			base.CardSource = cardSource;
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"[BulkMakeTargetAction: Source=",
				base.SourceString,
				", CardsToMakeTargets=",
				this.CardsToMakeTargets.Select((Card c) => c.Title).ToCommaList(false, false, null),
				" MaximumHitPoints=",
				this.MaximumHitPoints,
				"]"
			});
		}
		/// <summary>
		/// Each card's maximum HP comes from calling MaximumHitPoints on that card, so a card is
		/// never given a shared value. The loop ends with a single yield of null.
		/// </summary>
		protected override IEnumerator DoActionOnSuccess()
		{
			foreach (Card current in this.CardsToMakeTargets)
			{
				current.SetMaximumHP(this.MaximumHitPoints(current), true);
			}
			yield return null;
		}
	}
}
