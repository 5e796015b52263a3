/*
 * Pairs a turn-taker predicate with a text description of it.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
namespace Handelabra.Sentinels.Engine
{
	public class LinqTurnTakerCriteria
	{
		public Func<TurnTaker, bool> Criteria { get; private set; }
		public string Description { get; private set; }
		/// <summary>
		/// The default accepts every turn taker and has an empty description.
		/// </summary>
		public LinqTurnTakerCriteria() : this((TurnTaker tt) => true, string.Empty)
		{
		}
		public LinqTurnTakerCriteria(Func<TurnTaker, bool> criteria, string description)
		{
			this.Criteria = criteria;
			this.Description = description;
		}
	}
}
