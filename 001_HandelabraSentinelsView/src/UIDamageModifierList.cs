/*
 * Builds the list of rows shown in a damage preview, one UITable child per entry.
 * AddDamagePreviewEntry instantiates the entry prefab under the table and stretches it across the
 * container. AddDamagePreviewEntryForAction picks the row layout for a game action by its type and
 * calls the matching Configure method on UIDamagePreviewEntry, sometimes adding several rows for
 * one action. Clear removes every row. Both Clear and RepositionNextFrame only flag the table,
 * which lays its children out again when it next runs.
 */
using System;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    public class UIDamageModifierList : MonoBehaviour
    {
        public UIWidget DamageCalculationContainer;
        public UITable DamageCalculationTable;
        public GameObject DamagePreviewEntryPrefab;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void RepositionNextFrame()
        {
            DamageCalculationTable.repositionNow = true;
        }

        public void Clear()
        {
            // Each pass takes the first child and detaches it before destroying it; Destroy is
            // deferred to the end of the frame, so without detaching childCount would never drop
            // and the loop would not end.
            while (DamageCalculationTable.transform.childCount > 0)
            {
                Transform child = DamageCalculationTable.transform.GetChild(0);
                child.parent = null;
                UnityEngine.Object.Destroy(child.gameObject);
            }

            DamageCalculationTable.repositionNow = true;
        }

        /// <summary>
        /// text goes straight to SetText, so null leaves the title null and any other string is
        /// shown lowercased.
        /// </summary>
        public UIDamagePreviewEntry AddDamagePreviewEntry(string text = null)
        {
            GameObject go = NGUITools.AddChild(DamageCalculationTable.gameObject, DamagePreviewEntryPrefab);
            go.transform.localScale = Vector3.one;
            UIWidget widget = go.GetComponent<UIWidget>();
            // One depth above the container so the row draws in front of it.
            widget.depth = DamageCalculationContainer.depth + 1;
            // Left and right edges are pinned to the container's edges (relative 0 and 1) with the
            // prefab's offsets, so each row spans the container's width; ResetAndUpdateAnchors
            // applies this immediately.
            widget.leftAnchor.target = DamageCalculationContainer.transform;
            widget.leftAnchor.relative = 0;
            widget.rightAnchor.target = DamageCalculationContainer.transform;
            widget.rightAnchor.relative = 1;
            widget.ResetAndUpdateAnchors();

            UIDamagePreviewEntry entry = go.GetComponent<UIDamagePreviewEntry>();
            entry.SetText(text);
            return entry;
        }

        /// <summary>
        /// Returns the last row created, or null when the action yields none. That happens for an
        /// unlisted action type, for a CancelAction whose target is not a DealDamageAction, and for
        /// an unmatched decision type. Type tests run in order, and the first match wins.
        /// </summary>
        public UIDamagePreviewEntry AddDamagePreviewEntryForAction(GameAction action, bool allowExtraRedirectEntry = true)
        {
            UIDamagePreviewEntry previewEntry = null;

            if (action is IncreaseDamageAction)
            {
                previewEntry = this.AddDamagePreviewEntry();
                previewEntry.ConfigureWithIncrease(action as IncreaseDamageAction);
            }
            else if (action is ReduceDamageAction)
            {
                previewEntry = this.AddDamagePreviewEntry();
                previewEntry.ConfigureWithReduce(action as ReduceDamageAction);
            }
            else if (action is ChangeDamageTypeAction)
            {
                previewEntry = this.AddDamagePreviewEntry();
                previewEntry.ConfigureWithChangeType(action as ChangeDamageTypeAction);
            }
            else if (action is RedirectDamageAction)
            {
                var redirectAction = action as RedirectDamageAction;
                previewEntry = this.AddDamagePreviewEntry();
                previewEntry.ConfigureWithRedirectAction(redirectAction);
                // With a known new target, a second text-only row names it and is tinted by that
                // card; passing allowExtraRedirectEntry as false suppresses it. When the row is
                // added, it is the entry returned.
                if (redirectAction.NewTarget != null && allowExtraRedirectEntry)
                {
                    previewEntry = this.AddDamagePreviewEntry(string.Empty);
                    previewEntry.AssociatedCard = redirectAction.NewTarget;
                    previewEntry.ConfigureWithText("New Target: " + redirectAction.NewTarget.Title);
                }
            }
            else if (action is ImmuneToDamageAction)
            {
                previewEntry = this.AddDamagePreviewEntry();
                previewEntry.ConfigureWithImmune(action as ImmuneToDamageAction);
            }
            else if (action is MakeDamageIrreducibleAction)
            {
                previewEntry = this.AddDamagePreviewEntry();
                previewEntry.ConfigureMakeDamageIrreducible(action as MakeDamageIrreducibleAction);
            }
            else if (action is DestroyCardAction)
            {
                previewEntry = this.AddDamagePreviewEntry();
                previewEntry.ConfigureWithDestroyCardAction(action as DestroyCardAction);
            }
            else if (action is CancelAction)
            {
                CancelAction cancel = action as CancelAction;
                if (cancel.ActionToCancel is DealDamageAction)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithCancelDamage(cancel);
                }
            }
            else if (action is MakeDecisionAction)
            {
                MakeDecisionAction makeDecision = action as MakeDecisionAction;
                Debug.Log("Showing decision action for " + makeDecision.Decision);
                if (makeDecision.Decision is SelectCardDecision)
                {
                    var selectCardDecision = makeDecision.Decision as SelectCardDecision;
                    if (selectCardDecision.SelectionType == SelectionType.RedirectDamage)
                    {
                        previewEntry = this.AddDamagePreviewEntry();
                        previewEntry.ConfigureWithRedirectDecision(makeDecision);
                    }
                    else if (selectCardDecision.SelectionType == SelectionType.AmbiguousDecision)
                    {
                        // Lays the choices out as alternatives with a separator between
                        // neighbours. Three choices A, B, C give A, or, B, or, C (five rows),
                        // since the i < Count - 1 test skips the separator after the last; the
                        // returned entry is C's row. Zero choices add nothing and leave the result
                        // null.
                        for (int i = 0; i < selectCardDecision.Choices.Count(); i++)
                        {
                            previewEntry = this.AddDamagePreviewEntry();
                            previewEntry.ConfigureWithCard(selectCardDecision.Choices.ElementAt(i));
                            if (i < selectCardDecision.Choices.Count() - 1)
                            {
                                previewEntry = this.AddDamagePreviewEntry("OR");
                            }
                        }
                    }
                    else
                    {
                        previewEntry = this.AddDamagePreviewEntry();
                        previewEntry.ConfigureWithUnknownDecision(makeDecision);
                    }
                }
                else if (makeDecision.Decision is YesNoDecision)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithYesNoDecision(makeDecision);
                }
                else if (makeDecision.Decision is SelectDamageTypeDecision)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithSelectDamageTypeDecision(makeDecision);
                }
                else if (makeDecision.Decision is SelectFunctionDecision)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithSelectFunctionDecision(makeDecision);
                }
                else if (makeDecision.Decision is MoveCardDecision)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithMoveCardDecision(makeDecision);
                }
                else if (makeDecision.Decision is SelectNumberDecision)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithSelectNumberDecision(makeDecision);
                }
                else if (makeDecision.Decision is SelectTurnTakerDecision)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithSelectTurnTakerDecision(makeDecision);
                }
                else if (makeDecision.Decision is SelectTurnTakersDecision)
                {
                    previewEntry = this.AddDamagePreviewEntry();
                    previewEntry.ConfigureWithSelectTurnTakersDecision(makeDecision);
                }
                else
                {
                    // Unmatched decisions are only logged; no row is added.
                    Debug.LogWarning("Unhandled decision type in damage preview: " + makeDecision.Decision);
                }
            }

            return previewEntry;
        }
    }
}
