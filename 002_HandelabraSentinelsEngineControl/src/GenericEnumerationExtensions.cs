/*
 * Extension helpers over sequences: lexicographic permutations, enum value listing, index lookup,
 * random sampling without repeats, numbered and comma-separated text, and a TriggerType to
 * SelectionType mapping. The methods share no state. AllPermutations sorts its own copy of the
 * input and repeatedly hands it to the private NextPermutation, which rearranges that list in
 * place. Because the list is a copy, the caller's sequence is never changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;

public static class GenericEnumerationExtensions
{
    /// <summary>
    /// Returns every distinct ordering in ascending lexicographic order, e.g. {3,1,2} gives 123,
    /// 132, 213, 231, 312, 321, and {1,1,2} gives only 112, 121, 211; an empty input still yields
    /// one empty ordering.
    /// </summary>
    public static IEnumerable<IEnumerable<T>> AllPermutations<T>(this IEnumerable<T> sortedList) where T : IComparable<T>
    {
        List<IEnumerable<T>> permutations = new List<IEnumerable<T>>();
        List<T> elements = sortedList.ToList();
        elements.Sort();
        do
        {
            // A snapshot is stored because elements keeps being rearranged in place.
            permutations.Add(elements.ToList());
        }
        while (!NextPermutation(elements));
        return permutations;
    }

    public static IEnumerable<T> GetEnumerable<T>() where T : struct
    {
        // T must be an enum type, since Enum.GetValues accepts nothing else.
        return (T[])Enum.GetValues(typeof(T));
    }

    /// <summary>
    /// Gives the zero-based position of the first item whose Equals matches element, or null when
    /// none does.
    /// </summary>
    public static int? IndexOf<T>(this IEnumerable<T> list, T element)
    {
        for (int index = 0; index < list.Count(); index++)
        {
            if (list.ElementAt(index).Equals(element))
            {
                return index;
            }
        }
        return null;
    }

    /// <summary>
    /// Draws items at random from a working copy, removing each pick so that no position is drawn
    /// twice, and keeps draw order; amount must not exceed the item count, and zero or less gives
    /// an empty result.
    /// </summary>
    public static IEnumerable<T> TakeRandom<T>(this IEnumerable<T> enumerable, int amount, Random rng)
    {
        List<T> remaining = new List<T>(enumerable);
        List<T> taken = new List<T>();
        for (int i = 0; i < amount; i++)
        {
            int index = rng.Next(0, remaining.Count());
            taken.Add(remaining.ElementAt(index));
            remaining.Remove(remaining.ElementAt(index));
        }
        return taken;
    }

    /// <summary>
    /// Numbers from 0, one item per line, with no trailing newline: {a,b} gives "0. a\n1. b", and
    /// an empty sequence gives an empty string.
    /// </summary>
    public static string ToNumberedList<T>(this IEnumerable<T> list)
    {
        string result = string.Empty;
        for (int i = 0; i < list.Count(); i++)
        {
            result = result + i + ". " + list.ElementAt(i).ToString();
            if (i < list.Count() - 1)
            {
                result += "\n";
            }
        }
        return result;
    }

    /// <summary>
    /// Joins items with ", " and can put a word before the last item instead: for {a,b,c},
    /// useWordAnd gives "a, b and c", both flags give "a, b and/or c", only useWordOr gives "a, b
    /// or c". selectPredicate, if given, replaces ToString, and a null list gives an empty string.
    /// </summary>
    public static string ToCommaList<T>(this IEnumerable<T> list, bool useWordAnd = false, bool useWordOr = false, Func<T, string> selectPredicate = null)
    {
        string result = string.Empty;
        if (list != null)
        {
            for (int i = 0; i < list.Count(); i++)
            {
                if (selectPredicate != null)
                {
                    result += list.Select(selectPredicate).ElementAt(i);
                }
                else
                {
                    result += list.ElementAt(i).ToString();
                }

                // The joining word replaces the comma after the second-to-last item, so continue
                // skips the ", " below.
                if (i == list.Count() - 2 && (useWordAnd || useWordOr))
                {
                    if (useWordAnd)
                    {
                        result += " and";
                        if (useWordOr)
                        {
                            result += "/or ";
                        }
                        else
                        {
                            result += " ";
                        }
                    }
                    else
                    {
                        result += " or ";
                    }
                    continue;
                }

                if (i < list.Count() - 1)
                {
                    result += ", ";
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Rearranges elements into the next larger ordering and returns false, or returns true,
    /// leaving the list untouched, when it is already non-increasing and so the last ordering. E.g.
    /// for 1,3,2 the rightmost rise is 1 before 3, 2 takes the place of 1, and the reversed tail
    /// gives 2,1,3.
    /// </summary>
    private static bool NextPermutation<T>(List<T> elements) where T : IComparable<T>
    {
        int count = elements.Count();
        bool done = true;
        for (int i = count - 1; i > 0; i--)
        {
            T current = elements[i];
            if (current.CompareTo(elements[i - 1]) <= 0)
            {
                continue;
            }

            done = false;
            T pivot = elements[i - 1];
            int swapIndex = i;
            for (int j = i + 1; j < count; j++)
            {
                T candidate = elements[j];
                // The tail is non-increasing, so this finds the smallest item still larger than
                // pivot; <= takes the rightmost of equal items, which keeps the tail
                // non-increasing after the swap.
                if (candidate.CompareTo(current) <= 0 && candidate.CompareTo(pivot) > 0)
                {
                    current = candidate;
                    swapIndex = j;
                }
            }

            elements[swapIndex] = pivot;
            elements[i - 1] = current;

            // Reversing the tail makes it ascending, the smallest order for it; i is reused as the
            // left cursor, which the break right after keeps from affecting the outer loop.
            for (int j = count - 1; j > i; j--, i++)
            {
                T temp = elements[j];
                elements[j] = elements[i];
                elements[i] = temp;
            }
            break;
        }
        return done;
    }

    /// <summary>
    /// Gives the matching selection type, or null for any trigger type not listed; both
    /// SelectDamageType and ChangeDamageType map to DamageType.
    /// </summary>
    public static SelectionType? ToSelectionType(this TriggerType triggerType)
    {
        switch (triggerType)
        {
            case TriggerType.SelectDamageType:
                return SelectionType.DamageType;
            case TriggerType.DealDamage:
                return SelectionType.DealDamage;
            case TriggerType.DestroyCard:
                return SelectionType.DestroyCard;
            case TriggerType.DiscardCard:
                return SelectionType.DiscardCard;
            case TriggerType.DrawCard:
                return SelectionType.DrawCard;
            case TriggerType.GainHP:
                return SelectionType.GainHP;
            case TriggerType.IncreaseDamage:
                return SelectionType.IncreaseDamage;
            case TriggerType.MoveCard:
                return SelectionType.MoveCard;
            case TriggerType.PlayCard:
                return SelectionType.PlayCard;
            case TriggerType.RedirectDamage:
                return SelectionType.RedirectDamage;
            case TriggerType.ReduceDamage:
                return SelectionType.ReduceDamage;
            case TriggerType.SkipTurn:
                return SelectionType.SkipTurn;
            case TriggerType.ChangeDamageType:
                return SelectionType.DamageType;
            case TriggerType.EnneadAnhkEffect:
                return SelectionType.EnneadAnkhEffect;
            case TriggerType.EnneadElementsEffect:
                return SelectionType.EnneadElementsEffect;
            case TriggerType.EnneadSunEffect:
                return SelectionType.EnneadSunEffect;
            default:
                return null;
        }
    }
}
