/*
 * Base for signed messages: MsgIdent and MsgSignature travel in the XML that SecuritySignature
 * signs, and MsgDateExt, kept out of the XML, reads MsgDate as year-month-day, giving null when it
 * is blank or malformed.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Xml.Serialization;

    public class MsgSignatureBase
    {
        [XmlIgnore]
        public DateTime? MsgDateExt
        {
            get
            {
                if (string.IsNullOrWhiteSpace(MsgDate))
                    return null;

                try
                {
                    return DateTime.ParseExact(MsgDate, "yyyy-MM-dd", null);
                }
                catch
                {
                    return null;
                }
            }
        }

        public string MsgDate { get; set; }

        public string MsgIdent { get; set; }

        public string MsgSignature { set; get; }
    }
}
