/*
 * Writes an object to an XML file and reads it back with XmlSerializer, building a new serializer
 * for the given type on every call.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Peltaro
{
    public static class XmlFileSerializer
    {
        public static void Serialize(object obj, string fileName) {
            // The runtime type of the object is used, so a null object throws here.
            Serialize(obj, obj.GetType(), fileName);
        }

        public static void Serialize(object obj, Type type, string fileName) {
            // FileMode.Create overwrites an existing file.
            using (FileStream output = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(output, obj);
            }
        }

        public static T Deserialize<T>(string fileName) where T : new()
        {
            return (T)Deserialize(typeof(T), fileName);
        }

        public static object Deserialize(Type type, string fileName) {
            using (FileStream input = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                XmlSerializer serializer = new XmlSerializer(type);
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are ignored and no resolver is set, so the reader fetches no external
                // entities or documents.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(input, settings)) {
                    return serializer.Deserialize(reader);
                }
            }
        }

    }
}
