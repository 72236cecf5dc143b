/*
 * Stores typed values in the ASP.NET Core session as JSON strings via Newtonsoft.Json. Get returns
 * defaultValue only when the key is absent and otherwise deserializes the stored text.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace JalvaRex.WebServer.ExtensionMethods
{
    public static class ISessionExtensions
    {
        public static void Set<T>(this ISession session, string key, T value)
        {
            session.SetString(key, JsonConvert.SerializeObject(value));
        }

        public static T Get<T>(this ISession session, string key, T defaultValue = default)
        {
            string value = session.GetString(key);
            return value == null ? defaultValue : JsonConvert.DeserializeObject<T>(value);
        }
    }
}
