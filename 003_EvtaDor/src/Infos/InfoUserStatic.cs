/*
 * Holds one process-wide InfoUser, created by the static constructor, and defines that user
 * record. The target, ident and password are saved by XML serialization; the type, validity,
 * groups and error fields exist only at runtime.
 */
using System;
using EvtaDor.Server;
using EvtaDor.Sockets;
using static EvtaDor.Security.UserIdentAndPsw;
namespace EvtaDor.Infos
{
    public class InfoUserStatic
    {
        #region Static

        /// <summary>
        /// The public field and the Info property reach the same instance, so assigning either one
        /// replaces the user for every caller.
        /// </summary>
        public static InfoUser info;
        static InfoUserStatic()
        {
            info = null;
            info = new InfoUser();
        }


        public static InfoUser Info
        {
            get { return InfoUserStatic.info; }
            set { InfoUserStatic.info = value; }
        }

        #endregion static
    }
    public class InfoUser
    {
        public string TargetArea { get; set; }
        public string TargetLocation { get; set; }
        public string Ident { get; set; }
        public string Psw { get; set; }
       
        /// <summary>
        /// Fields marked XmlIgnore come back as defaults after deserialization; only the four
        /// strings above round-trip.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public EnumUserType UserType { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime? TimeValid { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public EnumAddGroups ExtraGroups { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public EnumAddGroups ExpermGroups { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public EnumUserErr UserError { get; set; }

        /// <summary>
        /// Clears the password and all runtime fields, but keeps TargetArea, TargetLocation and
        /// Ident.
        /// </summary>
        public void Reset()
        {
            Psw = String.Empty;
            UserType = EnumUserType.None;
            TimeValid = null;
            ExtraGroups = ExpermGroups = EnumAddGroups.None;
            UserError = EnumUserErr.None;
        }

    }
}
