/*
 * Asks the validation server about the current application and exposes its answer through static
 * fields. Validate first clears ValidationState, AppValidationRec and ValidationInfo. Unless check
 * is false, it then sends a signed AppValidation carrying the app description, checks the reply's
 * signature and deserialises it. Every outcome is reported through ValidationState rather than an
 * exception, and Msg gives the server's message or an empty string.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml.Serialization;
    using EvtaDor.Infos;
    using EvtaDor.Xml;

    public class AppValidationUtils
    {
        /// <summary>
        /// Stays None when Validate is called with check false; it becomes DataOK only after a
        /// signed, readable reply.
        /// </summary>
        public static EnumValidationState ValidationState { get; set; } = EnumValidationState.None;

        /// <summary>
        /// Null unless the last Validate received a readable reply; ValidationInfo is set only on
        /// DataOK.
        /// </summary>
        public static AppValidation AppValidationRec = null;
        public static InfoValidation ValidationInfo = null;

        /// <summary>
        /// Never null: empty when there is no result or the message is blank.
        /// </summary>
        public static string Msg { get { return ((ValidationInfo == null) || string.IsNullOrWhiteSpace(ValidationInfo.Msg)) ? string.Empty : ValidationInfo.Msg; } }

        public static async Task Validate(bool check = true)
        {
            try
            {
                ValidationState = EnumValidationState.None;
                AppValidationRec = null;
                ValidationInfo = null;

                if (!check)
                    return;

                // Send to server

                AppValidation xAppValidation = new AppValidation();
                xAppValidation.InfoApp = InfoAppStatic.Info.Base;
                // Check combines Active and NoUsed (value 5) as the request's state.
                xAppValidation.InfoValid = new InfoValidation() {State = InfoValidation.EnumValidation.Check };
                StringBuilder sb = new StringBuilder();
                Random ramdom = new Random();
                for (int i = 0; i < 10; i++)
                    sb.Append(ramdom.Next(0, 9).ToString());
                // Ten random digits identifying this request.
                xAppValidation.MsgIdent = sb.ToString();

                string xmlStrOut = SecuritySignature.CreateXmlSignature<AppValidation>(xAppValidation, InfoAppStatic.Info.AppActivation.SignKey);

                string xmlInStr;

                try
                {
                    xmlInStr = await SecurityUtils.ServerSendReceieive(InfoAppStatic.Info.AppValidation.ServerAddress, InfoAppStatic.Info.Base.AppNameShort, InfoAppStatic.Info.AppValidation.ServerPsw,
                                                                "Validation", xmlStrOut);
                }
                catch (ServSecWWWException)
                {
                    ValidationState = EnumValidationState.ErrValWWW;
                    return;
                }
                catch (ServSecWebException)
                {
                    ValidationState = EnumValidationState.ErrValWeb;
                    return;
                }
                catch (ServSecSerException)
                {
                    ValidationState = EnumValidationState.ErrValSer;
                    return;
                }
                catch (ServSecErrException eErr)
                {
                    try
                    {
                        // Maps the server's error text to the member named "ErrSrv" plus that
                        // text; unknown names throw inside and fall back to ErrValOther.
                        ValidationState = (EnumValidationState)Enum.Parse(typeof(EnumValidationState), "ErrSrv" + eErr.ErrStr);
                        return;
                    }
                    catch
                    {
                        ValidationState = EnumValidationState.ErrValOther;
                        return;
                    }

                }

                // The reply is checked with the validation section's sign key before it is
                // deserialised.
                if (!SecuritySignature.CheckXmlSignature(xmlInStr, InfoAppStatic.Info.AppValidation.SignKey))
                {
                    ValidationState = EnumValidationState.ErrSrvXmlOutSign;
                    return;
                }

                AppValidationRec = XmlSerialization02.XmlStringToClass<AppValidation>(xmlInStr);
                if (AppValidationRec == null)
                {
                    ValidationState = EnumValidationState.ErrSrvXmlOutContent;
                    return;
                }

                ValidationState = EnumValidationState.DataOK;
                ValidationInfo = AppValidationRec.InfoValid;

            }
            finally
            {
            }
        }
    }

    /// <summary>
    /// Validation result returned by the server; only State, DateEnd and Msg are serialised.
    /// </summary>
    public class InfoValidation
    {
        [Flags]
        public enum EnumValidation
        {
            None = 0,
            NoUsed = 1,
            IsNew = 2,
            Active = 4,

            Check = Active | NoUsed
        }

        /// <summary>
        /// DateEnd is parsed as a four-digit year, month and day joined by hyphens; blank or
        /// malformed text gives null instead of an exception.
        /// </summary>
        [XmlIgnore]
        public DateTime? DateEndExt
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DateEnd))
                    return null;

                try
                {
                    return DateTime.ParseExact(DateEnd, "yyyy-MM-dd", null);
                }
                catch
                {
                    return null;
                }
            }
        }

        public EnumValidation State { get; set; } = EnumValidation.None;

        public string DateEnd { get; set; } = string.Empty;

        public string Msg { get; set; } = string.Empty;
    }

    /// <summary>
    /// Validation message; the inherited MsgIdent and MsgSignature make it signable by
    /// SecuritySignature.
    /// </summary>
    public class AppValidation : MsgSignatureBase
    {
        public InfoApp.InfoAppBase InfoApp { get; set; }

        public InfoValidation InfoValid { get; set; }
    }
}
