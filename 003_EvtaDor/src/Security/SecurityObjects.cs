/*
 * Serialised activation record: AppActivation bundles app, user and InfoActivation details with
 * the inherited message identity and signature, and DeviceIdent holds an HMAC rather than the raw
 * device identifier.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Xml.Serialization;
    using EvtaDor.Infos;

    public class InfoActivation
    {
        public string DateTime { get; set; }

        public string DeviceModel { get; set; }

        public string DeviceIdent { get; set; }

        public AppActivationUtils.EnumActivationState State { get; set; }
    }

    public class AppActivation : MsgSignatureBase
    {
        public InfoApp.InfoAppBase InfoApp { get; set; }

        public InfoUser InfoUser { get; set; }

        public InfoActivation InfoActiv { get; set; }
    }
}
