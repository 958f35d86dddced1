/*
 * Exposes the Bluetooth client through IConnect and keeps its settings in an XML setup file. The
 * constructor takes the target address from the setup, Start and Stop forward to the base
 * connection, and Send and Receive work on the base stream. SetupParamsItems loads or creates the
 * file on first access. The same settings also decide which service id the base class connects to.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Commun.Connects.Base;
using Commun.Global;
using EvtaDor.Classes;
using EvtaDor.Setup;

namespace Commun.Connects.BlueTooth
{
    public class CommunBlueToothMain : BlueToothV01, IConnect
    {
        public CommunBlueToothMain()
        {
            // Reading SetupParamsItems here loads the setup. The default address "---" stays in
            // place until the setup holds a real one.
            TargetAddress = SetupParamsItems.address;
        }


        #region IConnect


        public ConstsCommun.EnumReceiveType ReceiveType { get; set; }


        public bool Start()
        {
            return base.Start();
        }


        public void Stop()
        {
            base.Stop();
        }


        public bool IsOpen
        {
            get
            {
                return IsConnected;
            }
        }


        /// <summary>
        /// Text is encoded as ASCII, so any non-ASCII character is sent as '?'. Nothing is sent
        /// when not connected, and write errors are ignored.
        /// </summary>
        public void Send(string paketOut)
        {
            if (IsConnected == false) return;
            try
            {
                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(paketOut);
                ns.Write(buffer, 0, buffer.Length);
                ns.Flush();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns -1 when not connected and 0 when no bytes are waiting, so Read is only called
        /// with data present. The count is capped at bufferSize: with 300 bytes waiting and a
        /// bufferSize of 256, it reads at most 256.
        /// </summary>
        public int Receive(ref byte[] buffer, int bufferSize)
        {
            if (IsConnected == false) return (-1);
            int rec = 0;
            rec = localClient.Available;
            if (rec == 0) return rec;
            if (rec > bufferSize) rec = bufferSize;
            return (ns.Read(buffer, 0, rec));
        }

        #endregion IConnect


        #region Setup

        public static SetupParamsBT SetupParamsItems
        {
            get
            {
                if (SetupParamsWrap.IsLoaded == false)
                {
                    SetupParamsWrap.LoadOrCreate();
                }
                return SetupParamsWrap.Items;
            }
        }


        public static void SetupSave()
        {
            SetupParamsWrap.Save();
        }


        private static SetupWrapper<SetupParamsBT> SetupParamsWrap = new SetupWrapper<SetupParamsBT>()
        {
            LocationType = EvtaDor.Profile.ProfileStatic.Profiles.ProfileActualExtLoc,
            InPath = EvtaDor.Profile.ProfileStatic.Profiles.ProfileActualExtDir,
            FilePath = System.IO.Path.Combine(ConstsApp.dirMain, ConstsApp.dirApp),
            FileName = ConstsApp.namefileSetupBTName,
            FileExtension = "xml",
        };

        #endregion Setup
    }



    public class SetupParamsBT : Setup.SetupParamsBase
    {
        [System.Xml.Serialization.XmlElement("Name")]
        public string name = "---";

        [System.Xml.Serialization.XmlElement("Address")]
        public string address = "---";

        [System.Xml.Serialization.XmlElement("ChannelType")]
        public BlueToothV01.EnumChannelType ChannelType = BlueToothV01.EnumChannelType.MyGUID;

        [System.Xml.Serialization.XmlArray("LastDevices")]
        [System.Xml.Serialization.XmlArrayItem("Device", typeof(SetupParamsBlueToothLastDev))]
        public List<SetupParamsBlueToothLastDev> lastDevices = new List<SetupParamsBlueToothLastDev>();
    }



    public class SetupParamsBlueToothLastDev : EvtaDor.Classes.KeyValuePair
    {
        /// <summary>
        /// Displayed as "key (value)".
        /// </summary>
        public override string ToString()
        {
            return key + " (" + value + ")";
        }
    }
}
