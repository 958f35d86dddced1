/*
 * Signs and checks serialised messages with HMAC-SHA256, hashing the XML while MsgSignature holds
 * the placeholder "0000" and then putting the hash in its place.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Text.RegularExpressions;
    using EvtaDor.Xml;

    public class SecuritySignature
    {
        public static string CreateXmlSignature<T>(T t, string key) where T : MsgSignatureBase, new()
        {
            // Any previous signature is overwritten, so the hashed text always contains the same
            // placeholder that CheckXmlSignature restores.
            t.MsgSignature = "0000";

            string xmlStrOut = XmlSerialization02.ClassToXmlString<T>(t, XmlSerialization02.EnumParams.Mini);
            // The declaration is added before hashing, so it is part of the signed text.
            xmlStrOut = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xmlStrOut;

            string SigHashString = HashAndSignatureStatic.CreateHashHMACSHA256AsString(key, xmlStrOut);

            xmlStrOut = Regex.Replace(xmlStrOut, "<MsgSignature>0000</MsgSignature>", "<MsgSignature>" + SigHashString + "</MsgSignature>");

            return xmlStrOut;
        }

        public static bool CheckXmlSignature(string xml, string key)
        {
            try
            {
                int startSig = xml.IndexOf("<MsgSignature>") + "<MsgSignature>".Length;
                int lenSig = xml.IndexOf("</MsgSignature>") - startSig;
                string ss = xml.Substring(startSig, lenSig);

                // Swaps the received hash back to the placeholder to rebuild the signed text; a
                // missing element or any other exception yields false.
                xml = Regex.Replace(xml, ss, "0000");

                string SigHashString = HashAndSignatureStatic.CreateHashHMACSHA256AsString(key, xml);

                return (SigHashString == ss);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
