/*
 * Wraps XmlSerializer to turn an object into an XML string or file, and to read a struct or a
 * class back from a file. Each method builds a new serializer for the type argument T, so the type
 * chosen at the call site decides what is written and read. Failures are never thrown: they are
 * logged through CtxLog and become an empty string, a skipped write, or null.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace JalvaRex.Helpers
{
    public static class SerializationHelper
    {
        public static String Serialize<T>(T val)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var stringWriter = new StringWriter())
                {
                    // Indent = false puts the XML on one line; the XML declaration is still
                    // written and, over a StringWriter, names UTF-16 as the encoding.
                    using (XmlWriter writer = XmlWriter.Create(stringWriter, new XmlWriterSettings { Indent = false }))
                    {
                        serializer.Serialize(writer, val);
                        return stringWriter.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                CtxLog.Log.LogException(exc);
                // The empty string returned on failure is not well-formed XML.
                return "";
            }
        }

        public static void Serialize<T>(T val,string path)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                // The StreamWriter creates the file or overwrites an existing one, writing UTF-8.
                using (TextWriter fileWriter = new StreamWriter(path))
                {
                    serializer.Serialize(fileWriter, val);
                }
            }
            catch (Exception exc)
            {
                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, "Error writing: " + path);
                CtxLog.Log.LogException(exc);
            }
        }

        /// <summary>
        /// A nullable return lets null mean failure, since default(T) could be a valid value.
        /// </summary>
        public static T? DeserializeStruct<T>(String path) where T : struct
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                // CloseInput = true makes disposing the reader close the FileStream as well.
                using (XmlReader reader = XmlReader.Create(new FileStream(path, FileMode.Open, FileAccess.Read), new XmlReaderSettings { CloseInput = true }))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception exc)
            {
                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, "Error reading: " + path);
                CtxLog.Log.LogException(exc);
                return null;
            }
        }

        public static T DeserializeClass<T>(String path) where T : class
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                using (XmlReader reader = XmlReader.Create(new FileStream(path, FileMode.Open, FileAccess.Read), new XmlReaderSettings { CloseInput = true }))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception exc)
            {
                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, "Error reading: " + path);
                CtxLog.Log.LogException(exc);
                return null;
            }
        }
    }
}
