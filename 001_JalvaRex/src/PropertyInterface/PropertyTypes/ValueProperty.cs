/*
 * Wraps one non-enumerated property tag of a managed task, with no caching, so every Get and Set
 * goes to the task. An unsupported property or a failed read returns default(T), such as false, 0
 * or null, which callers cannot tell apart from a real value. Errors are sent to the events object
 * rather than thrown.
 */
using System.Threading.Tasks;
using Ctx.Errors;
using GS.Logic.TaskWrapper;
using JalvaRex.State;

namespace JalvaRex.PropertyInterface.PropertyTypes
{
    public class ValueProperty<T>
    {
        private readonly ManagedTask task;
        private readonly Events events;
        private readonly string tag;

        public ValueProperty(ManagedTask task, Events events, string tag)
        {
            this.task = task;
            this.events = events;
            this.tag = tag;
        }

        public async Task<bool> IsSupported()
        {
            return await task.IsPropertySupported(tag).ConfigureAwait(true);
        }
        
        public async Task<T> Get()
        {
            if (!await IsSupported().ConfigureAwait(true))
                return default(T);

            var result = await task.GetPropertyValue<T>(tag).ConfigureAwait(true);
            if (result.Result.IsError)
            {
                events.SendErrorOccurred(this, result.Result);
                return default(T);
            }

            return result.Value;
        }

        /// <summary>
        /// Does nothing when the property is unsupported; a failed write is reported through events
        /// only.
        /// </summary>
        public async Task Set(T val)
        {
            if (!await IsSupported().ConfigureAwait(true))
                return;

            var result = await task.SetPropertyValue(tag, val).ConfigureAwait(true);
            if (result.IsError)
                events.SendErrorOccurred(this, result);
        }
    }
}
