/*
 * Describes a game action that strips target status from a batch of cards. The cards are stored as
 * given and only changed when the action succeeds. ToString and DoActionOnSuccess each enumerate
 * the sequence separately, so a deferred query runs once per use.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller
{
	public class BulkRemoveTargetsAction : GameAction
	{
		public IEnumerable<Card> CardsToRemoveTargets { get; private set; }
		public BulkRemoveTargetsAction(GameController gameController, IEnumerable<Card> cards) : base(gameController)
		{
			this.CardsToRemoveTargets = cards;
		}
		public BulkRemoveTargetsAction(CardSource cardSource, IEnumerable<Card> cards) : this(cardSource.GameController, cards)
		{
			base.CardSource = cardSource;
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"[BulkRemoveTargetsAction: Source=",
				base.SourceString,
				", CardsToRemoveTargets=",
				this.CardsToRemoveTargets.Select((Card c) => c.Title).ToCommaList(false, false, null),
				"]"
			});
		}
		/// <summary>
		/// RemoveTarget is called on every card in order, then the coroutine yields null once.
		/// </summary>
		protected override IEnumerator DoActionOnSuccess()
		{
			foreach (Card current in this.CardsToRemoveTargets)
			{
				current.RemoveTarget();
			}
			yield return null;
		}
	}
}
