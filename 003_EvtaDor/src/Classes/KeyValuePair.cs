/*
 * Key and value holders that XmlSerializer writes as Key and Value attributes, one with strings
 * and one generic over both types.
 */
using System.Xml.Serialization;

namespace EvtaDor.Classes
{
    public class KeyValuePair
    {
        [XmlAttribute("Key")]
        public string key = null;
        [XmlAttribute("Value")]
        public string value = null;
    }

    public class KeyValuePairGener<T, U>
    {
        [XmlAttribute("Key")]
        public T key = default(T);
        [XmlAttribute("Value")]
        public U value = default(U);
    }
}
