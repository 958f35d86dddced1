/*
 * Adds overloads over XmlSerialization02: file forms that take a directory and a name, combine
 * them and forward, a string serializer that hides the base one, and TextWriter and TextReader
 * forms.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace EvtaDor.Xml
{
    /// <summary>
    /// XmlSerialization02 with a directory and a file name, and with text streams. Loads give null
    /// on any failure; the string form lets serialization errors reach the caller.
    /// </summary>
    public class XmlSerialization : XmlSerialization02
    {
        public static T XmlFileToClass<T>(string dir, string fileName) where T : class, new()
        {
            // Path.Combine drops dir when fileName is already rooted, so a full path passed as
            // fileName is used as it stands.
            return XmlFileToClass<T>(Path.Combine(dir, fileName));
        }

        public static void ClassToXmlFile<T>(string dir, string fileName, T t, EnumParams param = EnumParams.None) where T : class, new()
        {
            ClassToXmlFile<T>(Path.Combine(dir, fileName), t, param);
        }

        public static new string ClassToXmlString<T>(T t, EnumParams param = EnumParams.None) where T : class, new()
        {
            using (MemoryStream ms = new MemoryStream()) {
                // Mini turns off indenting and leaves out the XML declaration; every other mode
                // indents and keeps it.
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = param != EnumParams.Mini, OmitXmlDeclaration = param == EnumParams.Mini };
                using (XmlWriter xmlWriter = XmlWriter.Create(ms, xmlWriterSettings)) {
                    // A list holding only the empty name stops XmlSerializer from adding its xsi
                    // and xsd namespace declarations to the root element; null keeps them.
                    XmlSerializerNamespaces ns = param == EnumParams.Mini ? new XmlSerializerNamespaces(new XmlQualifiedName[] { XmlQualifiedName.Empty }) : null;
                    new XmlSerializer(typeof(T)).Serialize(xmlWriter, t, ns);
                }
                // The writer is disposed before the rewind, so all of its buffered output is
                // already in the stream.
                ms.Position = 0;
                return new StreamReader(ms).ReadToEnd();
            }
        }

        public static void ClassToXmlTextStream<T>(TextWriter writer, T t) where T : class, new()
        {
            new XmlSerializer(typeof(T)).Serialize(writer, t);
            // Flushed so the text reaches the writer's target before return; the writer itself
            // stays open for the caller.
            writer.Flush();
        }

        public static T XmlTextStreamToClass<T>(TextReader reader) where T : class, new()
        {
            try {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            catch {
                return null;
            }
        }
    }
}
