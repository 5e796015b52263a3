/*
 * Bundles one choice offered to a hero player: its label, its selection type, a parameterless
 * coroutine factory to run if it is picked, and an optional display condition and forced-action
 * message, all stored as given.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class Function
    {
        public Function(HeroTurnTakerController hero, string displayText, SelectionType type, Func<IEnumerator> function, bool? onlyDisplayIfTrue = null, string forcedActionMessage = null)
        {
            this.HeroTurnTakerController = hero;
            this.DisplayText = displayText;
            this.SelectionType = type;
            this.FunctionToExecute = function;
            this.OnlyDisplayIfTrue = onlyDisplayIfTrue;
            this.ForcedActionMessage = forcedActionMessage;
        }

        public HeroTurnTakerController HeroTurnTakerController { get; set; }
        public string DisplayText { get; set; }
        /// <summary>
        /// Called only once the choice is picked; the enumerator it returns must then be driven, as
        /// the damage card does with StartCoroutine or ExhaustCoroutine.
        /// </summary>
        public Func<IEnumerator> FunctionToExecute { get; set; }
        public SelectionType SelectionType { get; set; }
        public bool? OnlyDisplayIfTrue { get; set; }
        public string ForcedActionMessage { get; set; }
    }
}
