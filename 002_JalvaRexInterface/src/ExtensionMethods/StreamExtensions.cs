/*
 * Frames strings and byte arrays on a stream as a 4-byte length prefix followed by the payload.
 * Strings travel as UTF-16 through UnicodeEncoding, so "Hi" becomes 4 bytes, sent as the prefix 4
 * and then those bytes. A length of -1 stands for null and 0 for an empty value, so a null string
 * survives a round trip.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JalvaRex.Interface.ExtensionMethods
{
  public static class StreamExtensions
  {
    public static async Task<string> ReadStringAsync(this Stream stream, CancellationToken cancellationToken = default)
    {
      var buffer = await stream.ReadBufferAsync(cancellationToken);
      return buffer == null ? null : new UnicodeEncoding().GetString(buffer);
    }

    public static async Task WriteStringAsync(this Stream stream, string value, CancellationToken cancellationToken = default)
    {
      var data = value == null ? null : new UnicodeEncoding().GetBytes(value);
      await stream.WriteBufferAsync(data, cancellationToken);
    }

    public static async Task<byte[]> ReadBufferAsync(this Stream stream, CancellationToken cancellationToken = default)
    {
      int count = await stream.ReadIntAsync(cancellationToken);
      if (count < 0)
      {
        return null;
      }

      if (count == 0)
      {
        return new byte[0];
      }

      // Grow the buffer as data actually arrives instead of trusting the length prefix up front
      using (var memory = new MemoryStream())
      {
        // Reads in chunks of at most 81920 bytes, so a 200000-byte payload takes at least three
        // reads; if the stream ends early, only the bytes received so far are returned.
        var chunk = new byte[Math.Min(count, 81920)];
        int remaining = count;
        while (remaining > 0)
        {
          int read = await stream.ReadAsync(chunk, 0, Math.Min(chunk.Length, remaining), cancellationToken);
          if (read <= 0)
          {
            break;
          }

          memory.Write(chunk, 0, read);
          remaining -= read;
        }

        return memory.ToArray();
      }
    }

    public static async Task WriteBufferAsync(this Stream stream, byte[] value, CancellationToken cancellationToken = default)
    {
      // Null is written as length -1 with no payload bytes after it.
      int count = value == null ? -1 : value.Length;
      await stream.WriteIntAsync(count, cancellationToken);

      if (count > 0)
      {
        await stream.WriteAsync(value, 0, count, cancellationToken);
      }
    }

    public static async Task<int> ReadIntAsync(this Stream stream, CancellationToken cancellationToken = default)
    {
      byte[] buffer = new byte[4];

      // The prefix uses the machine's byte order from BitConverter; if the stream ends before four
      // bytes arrive, the unread bytes stay zero.
      await stream.ReadFullyAsync(buffer, cancellationToken);

      return BitConverter.ToInt32(buffer, 0);
    }

    public static async Task WriteIntAsync(this Stream stream, int value, CancellationToken cancellationToken = default)
    {
      byte[] buf = BitConverter.GetBytes(value);
      await stream.WriteAsync(buf, 0, 4, cancellationToken);
    }

    private static async Task ReadFullyAsync(this Stream stream, byte[] buffer, CancellationToken cancellationToken)
    {
      int offset = 0;
      while (offset < buffer.Length)
      {
        int read = await stream.ReadAsync(buffer, offset, buffer.Length - offset, cancellationToken);
        if (read <= 0)
        {
          break;
        }

        offset += read;
      }
    }
  }
}
