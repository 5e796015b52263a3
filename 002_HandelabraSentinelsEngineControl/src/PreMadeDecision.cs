/*
 * Holds a choice fixed in advance for a trigger type: the options, the selected item and whether
 * it comes first or last.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
namespace Handelabra.Sentinels.Engine.Controller
{
	public class PreMadeDecision<T>
	{
		public enum DecisionOrder
		{
			First,
			Last
		}
		public TriggerType TriggerType;
		public PreMadeDecision<T>.DecisionOrder Order;
		public IEnumerable<T> Choices;
		public T Selected;
		public PreMadeDecision(TriggerType type, IEnumerable<T> choices, T selected, PreMadeDecision<T>.DecisionOrder order)
		{
			this.TriggerType = type;
			this.Choices = choices;
			this.Selected = selected;
			this.Order = order;
		}
	}
}
