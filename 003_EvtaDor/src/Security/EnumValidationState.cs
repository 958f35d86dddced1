/*
 * Lists validation outcomes from None to DataOK. Members 1 to 16 carry a Description Name that the
 * enum helpers use as display text. None and DataOK have no Name, so those helpers leave them out.
 */
using EvtaDor.Controls;

namespace EvtaDor.Security
{
    public enum EnumValidationState
    {
        None = 0,
        [Description(Name = "Error(Internet1)")]
        ErrValWWW = 1,
        [Description(Name = "Error(Internet2)")]
        ErrValWeb = 2,
        [Description(Name = "Error(Server)")]
        ErrValSer = 3,
        [Description(Name = "Error(Data)")]
        ErrValContent = 4,
        [Description(Name = "Error(Others)")]
        ErrValOther = 5,
        [Description(Name = "Server(Heslo)")]
        ErrSrvInPsw = 6,
        [Description(Name = "Server(Akce)")]
        ErrSrvAction = 7,
        [Description(Name = "Server(InPodpis)")]
        ErrSrvXmlInSign = 8,
        [Description(Name = "Server(InPodpis)")]
        ErrSrvXmlInContent = 9,
        [Description(Name = "Server(InStatus)")]
        ErrSrvXmlInState = 10,
        [Description(Name = "Server(InAplikaceTyp)")]
        ErrSrvXmlInAppType = 11,
        [Description(Name = "Server(InAplikaceVer)")]
        ErrSrvXmlInAppVer = 12,
        [Description(Name = "Server(JinaChyba)")]
        ErrSrvOther = 13,
        [Description(Name = "Server(OutPodpis)")]
        ErrSrvXmlOutSign = 14,
        [Description(Name = "Server(OutObsah)")]
        ErrSrvXmlOutContent = 15,
        [Description(Name = "Server(OutStatus)")]
        ErrSrvXmlOutData = 16,
        /// <summary>
        /// Has no Description, so EnumToString returns null for it and it is absent from
        /// EnumToStrings.
        /// </summary>
        DataOK = 17,
    }
}
