/*
 * Activates the application and re-checks a stored activation, keeping the outcome in the static
 * ActivationState and ActivationError. Activate validates the current user, builds an
 * AppActivation record with a hashed device identifier and a random message identifier, and signs
 * it. It then either keeps that record (local activation) or sends it to the activation server,
 * accepting the signed reply only if it echoes the request. The resulting signed XML is saved in
 * SetupDirectory, and Check reloads it, verifies signature, device, application and target data,
 * and restores the stored user as the current user, while DeActivate deletes the file.
 * SetupDirectory must be set before any of these run, and OnActivatonEvent is raised after each
 * success.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using EvtaDor.Controls;
    using EvtaDor.Delegates;
    using EvtaDor.Device;
    using EvtaDor.Infos;
    using EvtaDor.Store;
    using EvtaDor.Xml;

    public class AppActivationUtils
    {
        /// <summary>
        /// Quoted letters are literal, so each date and time part is followed by its unit letter;
        /// the text only goes into InfoActivation.DateTime and is never parsed here.
        /// </summary>
        private const string DateTimeFormat = "yyyy'y'MM'm'dd'd' HH'h'mm'm'ss's'";
        public const string TimeValidFormat = "dd'(den) 'MM'(měsíc)' yyyy'(rok)'";
        public const string TimeValidFormatShort = "dd'.'MM'.'yyyy";

        /// <summary>
        /// Joined with SetupDirectory: Activate writes this file, Check reads it and DeActivate
        /// deletes it.
        /// </summary>
        private const string activationFileName = "AppActivation.xml";
        /// <summary>
        /// Activate and Check raise it only on success, while DeActivate raises it every time it
        /// completes; null means no listener.
        /// </summary>
        public static DelegatesUniversal.DelegateUniversalGenerToVoid<EnumActivationEvent> OnActivatonEvent = null;

        /// <summary>
        /// On failure the methods return without resetting this, so it stays at the last stage
        /// reached (CheckUser, CheckServer or CheckFile) while ActivationError names the cause.
        /// </summary>
        public static EnumActivationState ActivationState { get; private set; } = EnumActivationState.NoActive;
        public static string SetupDirectory { get; set; }
        /// <summary>
        /// Cleared to None at the start of each run and after success; otherwise it names the first
        /// check that failed.
        /// </summary>
        public static EnumActivationError ActivationError { get; private set; }

        static AppActivationUtils()
        { }

        /// <summary>
        /// Each expected failure sets ActivationError and returns early instead of throwing; any
        /// exception not caught below reaches the caller.
        /// </summary>
        public static async Task Activate()
        {
            ActivationState = EnumActivationState.CheckUser;
            ActivationError = EnumActivationError.None;

            // Check calls the same routine with false as the last argument; any user error stops
            // activation before anything is sent or saved.
            UserIdentAndPsw.CheckUserParams(InfoAppStatic.Info, InfoUserStatic.Info, InfoAppStatic.Info.AppActivation.SignKey, true);

            if (InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
            {
                ActivationError = EnumActivationError.ErrActUsr;
                return;
            }

            // Only the first seven characters of the password are kept, followed by "---"; this
            // shortened value is what gets signed, stored in the file and compared against the
            // server echo.
            InfoUserStatic.Info.Psw = InfoUserStatic.Info.Psw.Substring(0, 7) + "---";
            UserIdentAndPsw.SetUserParams(InfoUserStatic.Info, true);  // inProg=true

            if (InfoUserStatic.Info.UserType == UserIdentAndPsw.EnumUserType.None ||
                InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
            {
                ActivationError = EnumActivationError.ErrActUsr;
                return;
            }

            // A user type above RegUser, or an identifier starting with "0000", activates locally
            // with no server round trip.
            bool localActivation = (InfoUserStatic.Info.UserType > UserIdentAndPsw.EnumUserType.RegUser) || InfoUserStatic.Info.Ident.StartsWith("0000");

            AppActivation xAppActivation = new AppActivation();
            xAppActivation.InfoApp = InfoAppStatic.Info.Base;
            xAppActivation.InfoUser = InfoUserStatic.Info;
            // DeviceIdent stores an HMAC of the device identifier keyed with the sign key, so
            // Check can recompute it on this device and compare without the raw identifier being
            // saved.
            xAppActivation.InfoActiv = new InfoActivation
            {
                DateTime = DateTime.Now.ToString(DateTimeFormat),
                DeviceModel = DeviceInfoStatic.DeviceModel,
                DeviceIdent = HashAndSignatureStatic.CreateHashHMACSHA256AsString(InfoAppStatic.Info.AppActivation.SignKey, DeviceInfoStatic.DeviceIdent),
                State = EnumActivationState.CheckServer
            };

            // Overrides the initializer's CheckServer: a local record is signed as DoneActive
            // straight away, which Check demands when it reloads the file.
            xAppActivation.InfoActiv.State = (localActivation ? EnumActivationState.DoneActive : EnumActivationState.CheckServer);

            StringBuilder sb = new StringBuilder();
            Random ramdom = new Random();
            for (int i = 0; i < 10; i++)
                sb.Append(ramdom.Next(0, 9).ToString());
            // Ten random decimal digits; the server reply must return the same MsgIdent or it is
            // refused below.
            xAppActivation.MsgIdent = sb.ToString();
           
            // For a local activation this signed request is itself what gets saved.
            string xmlStrOut = SecuritySignature.CreateXmlSignature<AppActivation>(xAppActivation, InfoAppStatic.Info.AppActivation.SignKey);

            if (!localActivation)
            {
                ActivationState = EnumActivationState.CheckServer;

                string xmlInStr;

                try
                {
                    xmlInStr = await SecurityUtils.ServerSendReceieive(InfoAppStatic.Info.AppActivation.ServerAddress, InfoAppStatic.Info.Base.AppNameShort, InfoAppStatic.Info.AppActivation.ServerPsw,
                                                                "Activation", xmlStrOut);
                }
                catch (ServSecWWWException)
                {
                    ActivationError = EnumActivationError.ErrActWWW;
                    return;
                }
                catch (ServSecWebException)
                {
                    ActivationError = EnumActivationError.ErrActWeb;
                    return;
                }
                catch (ServSecSerException)
                {
                    ActivationError = EnumActivationError.ErrActSer;
                    return;
                }
                catch (ServSecErrException eErr)
                {
                    try
                    {
                        // The server's error text is appended to "ErrSrv" and parsed by name, so
                        // "InPsw" becomes ErrSrvInPsw; a name with no matching member makes
                        // Enum.Parse throw and ends as ErrSrvOther.
                        ActivationError = (EnumActivationError)Enum.Parse(typeof(EnumActivationError), "ErrSrv" + eErr.ErrStr);
                        return;
                    }
                    catch
                    {
                        ActivationError = EnumActivationError.ErrSrvOther;
                        return;
                    }

                }

                // The reply must carry a valid signature under the same sign key before its
                // content is used.
                if (!SecuritySignature.CheckXmlSignature(xmlInStr, InfoAppStatic.Info.AppActivation.SignKey))
                {
                    ActivationError = EnumActivationError.ErrSrvXmlOutSign;
                    return;
                }

                AppActivation xAppActivation_Rec = XmlSerialization02.XmlStringToClass<AppActivation>(xmlInStr);
                if (xAppActivation_Rec == null)
                {
                    ActivationError = EnumActivationError.ErrSrvXmlOutContent;
                    return;
                }

                // Even a correctly signed reply counts only if the server marked it DoneActive.
                if (xAppActivation_Rec.InfoActiv.State != EnumActivationState.DoneActive)
                {
                    ActivationError = EnumActivationError.ErrSrvXmlOutStatus;
                    return;
                }

                // The reply must echo the application identity, the user's target, identifier and
                // shortened password, the device hash and the MsgIdent, so a signed reply meant
                // for another request, user or device is refused.
                if (xAppActivation_Rec.InfoApp.Language != xAppActivation.InfoApp.Language ||
                    xAppActivation_Rec.InfoApp.System != xAppActivation.InfoApp.System ||
                    xAppActivation_Rec.InfoApp.AppNameFull != xAppActivation.InfoApp.AppNameFull ||
                    xAppActivation_Rec.InfoApp.AppNameShort != xAppActivation.InfoApp.AppNameShort ||
                    xAppActivation_Rec.InfoApp.AppIdent != xAppActivation.InfoApp.AppIdent ||
                    xAppActivation_Rec.InfoApp.ProgVer != xAppActivation.InfoApp.ProgVer ||

                    xAppActivation_Rec.InfoUser.TargetArea != xAppActivation.InfoUser.TargetArea ||
                    xAppActivation_Rec.InfoUser.TargetLocation != xAppActivation.InfoUser.TargetLocation ||
                    xAppActivation_Rec.InfoUser.Ident != xAppActivation.InfoUser.Ident ||
                    xAppActivation_Rec.InfoUser.Psw != xAppActivation.InfoUser.Psw ||

                    xAppActivation_Rec.InfoActiv.DeviceIdent != xAppActivation.InfoActiv.DeviceIdent ||

                    xAppActivation_Rec.MsgIdent != xAppActivation.MsgIdent)
                {
                    ActivationError = EnumActivationError.ErrSrvXmlOutData;
                    return;
                }

                // The server's signed reply, not the request, is what gets stored for later
                // checks.
                xmlStrOut = xmlInStr;
            }

            // Gives the file a folder to go into on the first activation.
            if (!DirUtils02.Exists(SetupDirectory))
                DirUtils02.Create(SetupDirectory);

            FileUtils02.SaveAsText(System.IO.Path.Combine(SetupDirectory, activationFileName), xmlStrOut);

            ActivationState = EnumActivationState.DoneActive;
            ActivationError = EnumActivationError.None;

            if (OnActivatonEvent != null)
                OnActivatonEvent(EnumActivationEvent.Activated);
        }

        /// <summary>
        /// The file is deleted first, so Check finds nothing, ends with ErrFileNone and leaves the
        /// current user reset; the state and error are then overwritten with NoActive and None.
        /// </summary>
        public static void DeActivate()
        {
            FileUtils02.Delete(System.IO.Path.Combine(SetupDirectory, activationFileName));

            Check();

            ActivationState = EnumActivationState.NoActive;
            ActivationError = EnumActivationError.None;
            
            if (OnActivatonEvent != null)
                OnActivatonEvent(EnumActivationEvent.DeActivated);
        }

        /// <summary>
        /// Rebuilds the activated state from the saved file. Every failure sets its own
        /// ActivationError and returns with the state left at CheckFile; failures before the user
        /// step also leave the user info reset.
        /// </summary>
        public static void Check()
        {
            InfoUserStatic.Info.Reset();  // Mozna zbytecne, ale je to tu pro jistotu

            AppActivation xAppActivation = null;

            ActivationState = EnumActivationState.CheckFile;
            ActivationError = EnumActivationError.None;

            string xmlInStr = FileUtils02.LoadAsText(System.IO.Path.Combine(SetupDirectory, activationFileName));

            // An empty or whitespace-only result, null included, counts as not activated.
            if (string.IsNullOrWhiteSpace(xmlInStr))
            {
                ActivationError = EnumActivationError.ErrFileNone;
                return;
            }

            if (!SecuritySignature.CheckXmlSignature(xmlInStr, InfoAppStatic.Info.AppActivation.SignKey))
            {
                ActivationError = EnumActivationError.ErrFileSig;
                return;
            }
            
            xAppActivation = XmlSerialization02.XmlStringToClass<AppActivation>(xmlInStr);
            if (xAppActivation == null)
            {
                ActivationError = EnumActivationError.ErrFileContent;
                return;
            }

            if (xAppActivation.InfoActiv.State != EnumActivationState.DoneActive)
            {
                ActivationError = EnumActivationError.ErrFileStatus;
                return;
            }

            // With the NoDevIdent flag set in configuration, a file created on another device is
            // still accepted.
            if (!InfoAppStatic.Info.AppActivation.Flags.HasFlag(AppActConstants.EnumAppActFlags.NoDevIdent))
            {
                string xDeviceIdent = HashAndSignatureStatic.CreateHashHMACSHA256AsString(InfoAppStatic.Info.AppActivation.SignKey, DeviceInfoStatic.DeviceIdent);
                if (xAppActivation.InfoActiv.DeviceIdent != xDeviceIdent)
                {
                    ActivationError = EnumActivationError.ErrFileDevice;
                    return;
                }
            }

            // Application fields must match exactly, while the stored user's TargetArea and
            // TargetLocation need only equal one of the '|'-separated configured values; for
            // example "A|B" accepts "B" but not "C".
            if (xAppActivation.InfoApp.Language != InfoAppStatic.Info.Base.Language ||
                xAppActivation.InfoApp.System != InfoAppStatic.Info.Base.System ||
                xAppActivation.InfoApp.AppNameFull != InfoAppStatic.Info.Base.AppNameFull ||
                xAppActivation.InfoApp.AppNameShort != InfoAppStatic.Info.Base.AppNameShort ||
                xAppActivation.InfoApp.AppIdent != InfoAppStatic.Info.Base.AppIdent ||
                xAppActivation.InfoApp.ProgVer != InfoAppStatic.Info.Base.ProgVer ||

                !(InfoAppStatic.Info.Ext.TargetArea.Split('|').ToArray().Contains(xAppActivation.InfoUser.TargetArea)) ||
                !(InfoAppStatic.Info.Ext.TargetLocation.Split('|').Contains(xAppActivation.InfoUser.TargetLocation)))
            {
                ActivationError = EnumActivationError.ErrFileData;
                return;
            }

            // The stored user replaces the current user object, so the following checks and the
            // rest of the program work on the activated identity.
            InfoUserStatic.Info = xAppActivation.InfoUser;

            UserIdentAndPsw.CheckUserParams(InfoAppStatic.Info, InfoUserStatic.Info, InfoAppStatic.Info.AppActivation.SignKey, false);

            if (InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
            {
                ActivationError = EnumActivationError.ErrActUsr;
                return;
            }

            UserIdentAndPsw.SetUserParams(InfoUserStatic.Info, true);  // inProg=true

            // SetUserParams must leave a UserType other than None and no UserError for the check
            // to pass.
            if (InfoUserStatic.Info.UserType == UserIdentAndPsw.EnumUserType.None ||
                InfoUserStatic.Info.UserError != UserIdentAndPsw.EnumUserErr.None)
            {
                ActivationError = EnumActivationError.ErrActUsr;
                return;
            }

            ActivationState = EnumActivationState.DoneActive;
            ActivationError = EnumActivationError.None;

            if (OnActivatonEvent != null)
                OnActivatonEvent(EnumActivationEvent.CheckValid);
        }

        #region Enums

        /// <summary>
        /// Members starting with ErrSrv double as the server's error names (see the Enum.Parse in
        /// Activate), so renaming one changes which server reply maps to it; Description holds the
        /// display text.
        /// </summary>
        public enum EnumActivationError
        {
            [Description(Name = "---")]
            None = 0,

            [Description(Name = "Aplikace(Uživatel)")]
            ErrActUsr,

            [Description(Name = "Aplikace(Internet1)")]
            ErrActWWW,

            [Description(Name = "Aplikace(Internet2)")]
            ErrActWeb,

            [Description(Name = "Aplikace(Server)")]
            ErrActSer,

            [Description(Name = "Server(Heslo)")]
            ErrSrvInPsw,

            [Description(Name = "Server(Akce)")]
            ErrSrvAction,

            [Description(Name = "Server(InPodpis)")]
            ErrSrvXmlInSign,

            [Description(Name = "Server(InObsah)")]
            ErrSrvXmlInContent,

            [Description(Name = "Server(InStatus)")]
            ErrSrvXmlInState,

            [Description(Name = "Server(InAplikaceTyp)")]
            ErrSrvXmlInAppType,

            [Description(Name = "Server(InAplikaceVer)")]
            ErrSrvXmlInAppVer,

            [Description(Name = "Server(InInitNevytvoren)")]
            ErrSrvInitNoFound,

            [Description(Name = "Server(InPswNegistrovane)")]
            ErrSrvPswNoFound,

            [Description(Name = "Server(InPswNeaktivni)")]
            ErrSrvPswNoActive,

            [Description(Name = "Server(StPodpis)")]
            ErrSrvXmlStSign,

            [Description(Name = "Server(StZařízení)")]
            ErrSrvXmlStDev,

            [Description(Name = "Server(JinaChyba)")]
            ErrSrvOther,

            [Description(Name = "Server(OutPodpis)")]
            ErrSrvXmlOutSign,

            [Description(Name = "Server(OutObsah)")]
            ErrSrvXmlOutContent,

            [Description(Name = "Server(OutStatus)")]
            ErrSrvXmlOutStatus,

            [Description(Name = "Server(OutStatus)")]
            ErrSrvXmlOutData,

            [Description(Name = "Soubor(Není)")]
            ErrFileNone,

            [Description(Name = "Soubor(Podpis)")]
            ErrFileSig,

            [Description(Name = "Soubor(Obsah)")]
            ErrFileContent,

            [Description(Name = "Soubor(Nekativní)")]
            ErrFileStatus,

            [Description(Name = "Soubor(Zařízení)")]
            ErrFileDevice,

            [Description(Name = "Soubor(Data)")]
            ErrFileData
        }

        /// <summary>
        /// Activate moves from CheckUser through CheckServer to DoneActive, and Check moves from
        /// CheckFile to DoneActive; a failure leaves the stage it reached.
        /// </summary>
        public enum EnumActivationState
        {
            [Description(Name = "Aplikace neaktivována")]
            NoActive,

            [Description(Name = "Kontrola uživatele")]
            CheckUser,

            [Description(Name = "Kontrola od serveru")]
            CheckServer,

            [Description(Name = "Kontrola uložené aktivace")]
            CheckFile,

            [Description(Name = "Aplikace aktivována")]
            DoneActive
        }

        /// <summary>
        /// Argument to OnActivatonEvent; None is never raised here.
        /// </summary>
        public enum EnumActivationEvent
        {
            None,
            Activated,
            DeActivated,
            CheckValid
        }

        #endregion
    }
}
