using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A base controller for character card controllers.
    /// </summary>
    public class CharacterCardController : CardController
    {
        protected bool AddedFlipTriggers = false;
        protected List<ITrigger> FlipTriggers = new List<ITrigger>();
        protected List<ITrigger> SideTriggers = new List<ITrigger>();
        /// <summary>
        /// Keyed by identifier so that AddTriggerOnce registers at most one trigger per identifier
        /// for this controller.
        /// </summary>
        protected Dictionary<string, ITrigger> OneTimeTriggers = new Dictionary<string, ITrigger>();


        // Character cards have an incapacitated side.
        public override bool HasFlippedSide { get { return true; } }


        public CharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            OneTimeTriggers = new Dictionary<string, ITrigger>();
        }


        /// <summary>
        /// Add the triggers that are active for the character's non-incapacitated side.
        /// </summary>
        public override void AddTriggers()
        {
            AddSideTriggers();
        }

        /// <summary>
        /// Add the triggers that are only active for the character's non-incapacitated side.
        /// </summary>
        public virtual void AddSideTriggers()
        {
            // Override this to add temporary character triggers
        }

        /// <summary>
        /// Character cards do nothing when played by default.
        /// </summary>
        /// <returns>Nothing</returns>
        public override IEnumerator Play()
        {
            yield break;
        }

        /// <summary>
        /// Use one of the incapacitated abilities.
        /// </summary>
        /// <param name="index">The index of the incapacitated ability</param>
        public virtual IEnumerator UseIncapacitatedAbility(int index)
        {
            // Characters with incapacitated abilities override this. The default only logs a
            // warning and changes nothing.
            Log.Warning(string.Format("Empty implementation of CardController.UseIncapacitatedAbility: {0}", Card.Definition.Identifier));
            yield break;
        }

        /// <summary>
        /// Remove the triggers that are only active for the non-incapacitated side.
        /// </summary>
        public void RemoveSideTriggers()
        {
            foreach (var trigger in SideTriggers)
            {
                RemoveTrigger(trigger);
            }
            // Cleared so that a second call removes nothing and later side triggers start from an
            // empty list.
            SideTriggers.Clear();
        }

        /// <summary>
        /// Add a trigger that will be cleared when the hero loses their non-flip side.
        /// </summary>
        /// <param name="trigger"></param>
        protected void AddSideTrigger(ITrigger trigger)
        {
            // This only records the trigger for later removal. Registering it is up to the caller.
            SideTriggers.Add(trigger);
        }


        /// <summary>
        /// Add a trigger only once for the given identifier.
        /// </summary>
        /// <param name="identifier">An identifier that this trigger is associated with.</param>
        /// <param name="trigger">The trigger to add.</param>
        protected void AddTriggerOnce(string identifier, ITrigger trigger)
        {
            // A repeated identifier is ignored even if the new trigger differs, so the first
            // registered trigger is kept.
            if (!OneTimeTriggers.ContainsKey(identifier))
            {
                OneTimeTriggers.Add(identifier, AddTrigger(trigger));
            }
        }
    }
}
