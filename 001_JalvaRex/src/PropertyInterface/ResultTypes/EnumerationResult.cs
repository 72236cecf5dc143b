/*
 * Holds two parallel lists, hardcoded values and localized labels, where the same index is the
 * same entry. The constructor copies both into new lists, so later removals do not change the
 * caller's lists. Removal always drops both entries at one index to keep them aligned.
 */
using System.Collections.Generic;

namespace JalvaRex.PropertyInterface.ResultTypes
{
    public class EnumerationResult<T>
    {
        public EnumerationResult(IList<T> hardcoded, IList<string> localized)
        {
            Hardcoded = new List<T>(hardcoded);
            Localized = new List<string>(localized);
        }

        /// <summary>
        /// Builds a new instance on each access, so removals from one Empty do not affect another.
        /// </summary>
        public static EnumerationResult<T> Empty => new EnumerationResult<T>(new List<T>(), new List<string>());

        public List<T> Hardcoded { get; }
        public List<string> Localized { get; }
      
        /// <summary>
        /// Only the first occurrence is removed; a value that is absent is ignored.
        /// </summary>
        public void Remove(T hardcodedItem)
        {
            var index = Hardcoded.IndexOf(hardcodedItem);
            if (index < 0)
                return;

            Hardcoded.RemoveAt(index);
            Localized.RemoveAt(index);
        }

        public void Remove(IEnumerable<T> hardcodedItems)
        {
            if (hardcodedItems == null)
                return;

            foreach (var hardcodedItem in hardcodedItems)
            {
                Remove(hardcodedItem);
            }
        }

        /// <summary>
        /// For example, hardcoded [1,2] with localized ["one","two"] maps 2 to "two" and 3 to "3".
        /// The bounds check covers a localized list shorter than the hardcoded one.
        /// </summary>
        public string HardcodedToLocalized(T input)
        {
            var index = Hardcoded.IndexOf(input);
            return (index >= 0 && index < Localized.Count)
                ? Localized[index] : input.ToString();
        }
    }
}
