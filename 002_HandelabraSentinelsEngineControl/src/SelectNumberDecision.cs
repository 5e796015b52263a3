/*
 * Models a decision in which a hero picks one integer from an inclusive range, optionally narrowed
 * by a predicate. The constructor stores the range and flags and only logs a warning when the
 * maximum is below the minimum. Choices rebuilds the allowed list on every read. ChooseIndex turns
 * a position in that list into SelectedNumber. The decision counts as completed once a number is
 * chosen, it is skipped or it is auto-decided.
 */
using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class SelectNumberDecision : DecisionBase
    {
        public SelectNumberDecision(GameController gameController, HeroTurnTakerController hero, SelectionType selectionType, int min, int max, bool isOptional = false, bool allowAutoDecide = false, Func<int, bool> additionalCriteria = null, CardSource cardSource = null)
            : base(gameController, hero, cardSource, null, null)
        {
            this.SelectionType = selectionType;
            this.Minimum = min;
            this.Maximum = max;
            if (max < min)
            {
                Log.Warning("Maximum option (" + max + ") is less than minimum option (" + min + ") in a SelectNumberDecision.");
            }
            this.IsOptional = isOptional;
            this.AllowAutoDecide = allowAutoDecide;
            this.AdditionalCriteria = additionalCriteria;
        }

        public Func<int, bool> AdditionalCriteria { get; set; }

        public bool AutoDecided { get; set; }

        public IEnumerable<int> Choices
        {
            get
            {
                // An inverted range yields null rather than an empty list.
                if (Maximum >= Minimum)
                {
                    // The range is inclusive, so Minimum 1 and Maximum 5 give 5 candidates.
                    int numOptions = Maximum - Minimum + 1;
                    int[] optionArray = new int[numOptions];
                    int index = 0;

                    for (int i = 0; i < numOptions; i++)
                    {
                        // Each candidate i + Minimum is kept only if no predicate is set or the
                        // predicate accepts it, so an even-only predicate over 1 to 5 keeps 2 and
                        // 4.
                        if (AdditionalCriteria == null || AdditionalCriteria((i + Minimum)))
                        {
                            optionArray[index] = (i + Minimum);
                            index++;
                        }
                    }

                    // Only the first index slots were written, so the zero-filled remainder is
                    // trimmed off.
                    return optionArray.Take(index).ToArray();
                }
                return null;
            }
        }

        public override bool Completed
        {
            get
            {
                // A skip or auto-decide completes the decision while SelectedNumber stays null.
                return this.SelectedNumber.HasValue || this.FinishedSelecting || AutoDecided;
            }
        }

        public bool FinishedSelecting { get; set; }

        public int Maximum { get; set; }

        public int Minimum { get; set; }

        public int? SelectedNumber { get; set; }

        public override void AutoDecide()
        {
            this.AutoDecided = true;
        }

        public override void ChooseIndex(int index)
        {
            // The index is a position in the filtered Choices and not the number itself, so with
            // choices 2 and 4, index 1 selects 4.
            this.SelectedNumber = Choices.ElementAt(index);
        }

        public override void Skip()
        {
            this.FinishedSelecting = true;
        }
    }
}
