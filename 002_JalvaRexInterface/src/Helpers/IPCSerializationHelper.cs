/*
 * JSON helpers over System.Text.Json; a null string deserializes to default(T), and
 * SerializeDeserialize returns a copy made through JSON.
 */
using System.Text.Json;

namespace JalvaRex.Interface.Helpers
{
  public static class IPCSerializationHelper
  {
    public static string Serialize<T>(T data) => JsonSerializer.Serialize(data);

    public static T Deserialize<T>(string data) =>
      data != null ? JsonSerializer.Deserialize<T>(data) : default;

    public static T SerializeDeserialize<T>(T data) => Deserialize<T>(Serialize(data));
  }
}
