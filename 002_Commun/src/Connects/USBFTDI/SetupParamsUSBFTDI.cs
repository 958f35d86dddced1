/*
 * Holds the XML-serialized FTDI settings: a description, the serial number Start opens, and the
 * baud rate, defaulting to "---" and None.
 */
#region USINGS

using System;
using System.Xml.Serialization;

using Commun.Global;
using Commun.Setup;
using Commun.Connects.Base;


#endregion

namespace Commun.Connects.USBFTDI
{
    public class SetupParamsUSBFTDI : SetupParamsBase

    {

        [XmlElement("Description")]
        public String description = "---";

        [XmlElement("Ident")]
        public String ident = "---";

        [XmlElement("BaudRate")]
        public Commun.Global.ConstsCommun.SerialBaudRate baudRate = ConstsCommun.SerialBaudRate.None;


    }
}
