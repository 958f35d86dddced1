/*
 * Holds application-wide settings: the name and version strings, directory names, setup file base
 * names, the language file identifier, a debug switch and the lines of the default command
 * history.
 */
namespace Commun.Global
{
    public class ConstsApp
    {
        public const string               appNameStr = "Commun";
        public const string               appVersionStr = "[V03.06.000]";

        /// <summary>
        /// Follows appNameStr, so renaming the application also renames this directory.
        /// </summary>
        public const string dirMain = appNameStr;
        public const string dirApp = "AppBase";

        public const string namefileSetupAppName = "SetupApp";
        public const string namefileSetupConParmName = "SetupCommunParams";
        public const string namefileSetupCOMName = "SetupCOM";
        public const string namefileSetupFTDIName = "SetupFTDI";
        public const string namefileSetupBTName = "SetupBlueTooth";
        public const string namefileSetupUSBName = "SetupUSB";
        public const string namefileSetupHIDUSBName = "SetupHIDUSB";

        /// <summary>
        /// Static and writable, so one value is shared by the whole process.
        /// </summary>
        public static bool DebugShowEnable { set; get; }

        public const string fileNameHistoryDefault = "00Default";

        /// <summary>
        /// Content for the history file named by fileNameHistoryDefault; each line gives a command
        /// code V and a quoted label, and codes 15 to 17 also carry a data value D starting at 0.
        /// </summary>
        public static string[] fileContentHistoryDefault = {
            "C V=0 \"None\"",
            "C V=1 \"Reset\"",
            "C V=2 \"Info\"",
            "C V=3 \"Init\"",
            "C V=4 \"Close\"",

            "C V=5 \"Stop\"",
            "C V=6 \"Start\"",
            "C V=7 \"Check\"",
            "C V=8 \"DevSet\"",
            "C V=9 \"Setup\"",
            "C V=10 \"Update\"",
            "C V=11 \"SetParams\"",
            "C V=12 \"GetParams\"",

            "C V=19 \"GetVlalue\"",
            "C V=15 D=0 \"SetSpeed\"",
            "C V=16 D=0 \"SetGain\"",
            "C V=17 D=0 \"SetData\"",
            "C V=19 \"GetValue\"",
        };

        public const string LangFileIdent = "CAB";
    }
}
