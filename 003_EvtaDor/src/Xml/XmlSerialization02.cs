/*
 * Serializes objects of T to XML in a stream, file or string, and reads them back from a stream,
 * file, string or embedded resource. Each path goes through ClassToXmlTextStream or
 * XmlTextStreamToClass. These catch their own errors and hand them to ShowException, so callers
 * get default(T) or an empty string rather than an exception. ShowException returns at once unless
 * ShowExceptions is true.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using System.Reflection;
using EvtaDor.Store;

namespace EvtaDor.Xml
{
    public class XmlSerialization02
    {
        public static bool ShowExceptions { get; set; } = false;

        /// <summary>
        /// Mini writes compact XML: no indentation, no declaration and no namespace attributes.
        /// </summary>
        public enum EnumParams
        { None = 0, Mini = 1};

        public static void ClassToXmlTextStream<T>(Stream stream, T t, EnumParams param = EnumParams.None) where T : class, new()
        {
            try {
                if (param == EnumParams.Mini) {
                    XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = false, OmitXmlDeclaration = true, NewLineChars = "" };
                    xmlWriterSettings.Encoding = Encoding.UTF8;

                    using (XmlWriter xmlWriter = XmlWriter.Create(stream, xmlWriterSettings)) {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                        // An empty namespace list stops the serializer adding the xsi and xsd
                        // namespace declarations to the root element.
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new XmlQualifiedName[] { XmlQualifiedName.Empty });
                        xmlSerializer.Serialize(xmlWriter, t, ns);
                    }
                }
                else {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    xmlSerializer.Serialize(stream, t);
                }
            }
            catch (Exception ex) {
                ShowException("ClassToXmlTextStream<T>", ex.ToString());
            }
        }

        public static void ClassToXmlFile<T>(string filePathName, T t, EnumParams param = EnumParams.None) where T : class, new()
        {
            // File.Create replaces an existing file. Errors opening it are outside the try and
            // reach the caller.
            using (Stream stream = File.Create(filePathName)) {
                try {
                    ClassToXmlTextStream<T>(stream, t, param);
                }
                catch (Exception ex) {
                    ShowException("ClassToXmlFile<T>", ex.ToString());
                }
            }
        }

        public static string ClassToXmlString<T>(T t, EnumParams param = EnumParams.None) where T : class, new()
        {
            using (MemoryStream ms = new MemoryStream()) {
                try {
                    ClassToXmlTextStream<T>(ms, t, param);
                    // Serializing leaves the position at the end of the stream; without rewinding,
                    // ReadToEnd would return an empty string.
                    ms.Position = 0;                // Very important!!!
                    return new StreamReader(ms).ReadToEnd();
                }
                catch (Exception ex) {
                    ShowException("ClassToXmlString<T>", ex.ToString());
                    return string.Empty;
                }
            }
        }

        public static T ResourceLoadXmlClass<T>(Assembly assembly, string name) where T : class, new()
        {
            // name is the full manifest resource name as the assembly lists it.
            using (Stream stream = assembly.GetManifestResourceStream(name)) {
                try {
                    return XmlTextStreamToClass<T>(stream);
                }
                catch (Exception ex) {
                    ShowException("ResourceLoadXmlClass<T>", ex.ToString());
                    return default(T);
                }
            }
        }
        public static T XmlFileToClass<T>(string filePathName) where T : class, new()
        {
            try {
                // Opens the file through FileUtils02.OpenRead and disposes the stream after
                // parsing.
                using (Stream stream = FileUtils02.OpenRead(filePathName)) {
                    return XmlTextStreamToClass<T>(stream);
                }
            }
            catch (Exception ex) {
                ShowException("XmlFileToClass<T>", ex.ToString());
                return default(T);
            }
        }

        /* like XmlFileToClass - instead of file, the source is string/text
           Take care:
             File xml may not has encoding UTF-16 when load from file !!!
         */
        public static T XmlStringToClass<T>(string str) where T : class, new()
        {
            using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(str))) {
                try {
                    return XmlTextStreamToClass<T>(stream);
                }
                catch (Exception ex) {
                    ShowException("XmlStringToClass<T>", ex.ToString());
                    return default(T);
                }
            }
        }

        public static T XmlTextStreamToClass<T>(Stream stream, bool showInvalidItems = false)
        {
            try {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                // DTDs are prohibited and no resolver is set, so a document with a DOCTYPE fails
                // and returns default(T), and no external resources are fetched.
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader xmlReader = XmlReader.Create(stream, xmlReaderSettings)) {
                    return (T)xmlSerializer.Deserialize(xmlReader);
                }
            }
            catch (Exception ex) {
                ShowException("XmlTextStreamToClass<T>", ex.ToString());
                return default(T);
            }
        }

        // *** pomocné metody ***
        static void ShowException(string classAndMethod, string text)
        {
            if (!ShowExceptions) {
                return;
            }
        }

    } // public class XmlSerialization
}
