/*
 * Read-only pair of a property's hardcoded value and its localized label; Empty holds default(T)
 * and "".
 */
namespace JalvaRex.PropertyInterface.ResultTypes
{
    public class ValueResult<T>
    {
        public ValueResult(T hardcoded, string localized)
        {
            Hardcoded = hardcoded;
            Localized = localized;
        }

        public static ValueResult<T> Empty => new ValueResult<T>(default(T), "");

        public T Hardcoded { get; }
        public string Localized { get; }
    }
}
