/*
 * A message action tied to one status effect that records whether that effect is being added or
 * removed. The displayed text is the effect's ToString().
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine
{
	public class StatusEffectMessageAction : MessageAction
	{
        public StatusEffect StatusEffect { get; set; }

        public StatusEffectState State { get; set; }

        public enum StatusEffectState
        {
            Adding,
            Removing
        }

        /// <summary>
        /// The message text comes from effect.ToString(), so a null effect throws before anything
        /// is stored.
        /// </summary>
        public StatusEffectMessageAction(GameController gameController, StatusEffect effect, StatusEffectState state, Priority priority, IEnumerable<Card> associatedCards, bool showCardSource) : base(gameController, effect.ToString(), priority, associatedCards, showCardSource)
        {
            StatusEffect = effect;
            State = state;
        }

		/// <summary>
		/// Takes the game controller from the card source and sets CardSource after the chained
		/// constructor has run. Defaults are Medium priority, no associated cards and a hidden
		/// source.
		/// </summary>
		public StatusEffectMessageAction(CardSource cardSource, StatusEffect effect, StatusEffectState state, Priority priority = Priority.Medium, IEnumerable<Card> associatedCards = null, bool showCardSource = false) : this(cardSource.GameController, effect, state, priority, associatedCards, showCardSource)
		{
            CardSource = cardSource;
		}

    }
}
