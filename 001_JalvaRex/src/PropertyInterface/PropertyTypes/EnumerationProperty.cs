/*
 * Wraps one enumerated property tag of a managed task, caches its last enumeration and maps values
 * between hardcoded values and localized labels. GetEnumeration loads the cache lazily,
 * UpdateEnumeration re-fetches and replaces the cache only when the localized list changed, and
 * Get reads the current value and looks up its label in the cache. Failures are reported through
 * the events object rather than thrown, and callers receive empty results instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ctx.Errors;
using GS.Logic.TaskWrapper;
using JalvaRex.PropertyInterface.ResultTypes;
using JalvaRex.State;

namespace JalvaRex.PropertyInterface.PropertyTypes
{
    public class EnumerationProperty<T>
    {
        private readonly ManagedTask task;
        private readonly Events events;
        /// <summary>
        /// Hardcoded values removed from every fetched enumeration; null removes nothing.
        /// </summary>
        private readonly IEnumerable<T> ignore;

        /// <summary>
        /// Null means not loaded or cleared; ClearEnumeration sets it back so the next
        /// GetEnumeration fetches again.
        /// </summary>
        private EnumerationResult<T> currentEnumeration;

        public EnumerationProperty(ManagedTask task, Events events, string tag, IEnumerable<T> ignore = null)
        {
            this.task = task;
            this.events = events;
            this.ignore = ignore;
            Tag = tag;
        }

        public string Tag { get; private set; }

        public async Task<bool> IsSupported()
        {
            return await task.IsPropertySupported(Tag).ConfigureAwait(true);
        }

        public async Task<EnumerationResult<T>> GetEnumeration()
        {
            if (currentEnumeration == null)
                await UpdateEnumeration().ConfigureAwait(true);
            // When the property is unsupported or the fetch fails, the cache stays null, so Empty
            // is returned and the next call tries again.
            return currentEnumeration ?? EnumerationResult<T>.Empty;
        }

        public void ClearEnumeration()
        {
            currentEnumeration = null;
        }

        public async Task<bool> UpdateEnumeration()
        {
            if (!await IsSupported().ConfigureAwait(true))
                return false;

            var enumerationResult = await task.GetPropertyEnumeration<T>(Tag).ConfigureAwait(true);
            if (enumerationResult.Result.IsError)
            {
                events.SendErrorOccurred(this, enumerationResult.Result);
                return false;
            }

            // Null lists from the task become empty lists, so later counts and IndexOf calls work.
            var result = new EnumerationResult<T>(
                enumerationResult.Hardcoded ?? new List<T>(),
                enumerationResult.Localized ?? new List<string>());
            RemoveIgnored(result);

            // Only the localized lists are compared, after the ignored values have been removed. A
            // change to hardcoded values alone, with identical labels, is not stored or reported.
            if (currentEnumeration != null && currentEnumeration.Localized.SequenceEqual(result.Localized))
                return false;

            currentEnumeration = result;
            return true;
        }

        /// <summary>
        /// Virtual so a subclass can filter by its own rule; the base version drops the ignore
        /// list.
        /// </summary>
        protected virtual void RemoveIgnored(EnumerationResult<T> enumeration)
        {
            enumeration?.Remove(ignore);
        }

        public async Task<ValueResult<T>> Get()
        {
            if (!await IsSupported().ConfigureAwait(true))
                return ValueResult<T>.Empty;

            var result = await task.GetPropertyValue<T>(Tag).ConfigureAwait(true);

            if (result.Result.IsError)
            {
                events.SendErrorOccurred(this, result.Result);
                return ValueResult<T>.Empty;
            }

            var enumeration = await GetEnumeration().ConfigureAwait(true);
            // For example, with cache hardcoded ["a","b"] and localized ["A","B"], a value of "b"
            // gives index 1 and the result ("b","B"). A value that is absent, such as an ignored
            // entry, gives Empty.
            var index = enumeration.Hardcoded.IndexOf(result.Value);
            if (index < 0)
            {
                events.SendErrorOccurred(this, result.Result);
                return ValueResult<T>.Empty;
            }

            return new ValueResult<T>(result.Value, enumeration.Localized[index]);
        }

        /// <summary>
        /// Sets the value of this property using the hardcoded value.
        /// </summary>
        /// <param name="val">New property value. Should be a hardcoded value.</param>
        public async Task SetHardcoded(T val)
        {
            // Unsupported properties are skipped silently. The cached enumeration is not touched.
            if (!await IsSupported().ConfigureAwait(true))
                return;

            var result = await task.SetPropertyValue(Tag, val).ConfigureAwait(true);
            if (result.IsError)
                events.SendErrorOccurred(this, result);
        }
    }
}
