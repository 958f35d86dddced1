using System.Globalization;

namespace EvtaDor.Constants
{
    /// <summary>
    /// Groups system-wide enumerations; the class has no members of its own.
    /// </summary>
    public class ConstantsSystem
    {
        #region Constants Region

        #region Device

        /// <summary>
        /// Rozpoznani aktualniho zarizeni
        /// </summary>
        public enum EnumTypeOS
        {
            None = 0x00,
            /// <summary>
            /// Windows na PC
            /// </summary>
            Windows = 0x01,
            /// <summary>
            /// Operacni system Android
            /// </summary>
            Android = 0x02,
            /// <summary>
            /// Operacni system iOS(Apple)
            /// </summary>
            iOS = 0x03,


        }

        #endregion Device

        #endregion Consts

    }

    public class ConstsLanguage
    {
        #region Constants Region

        /// <summary>
        /// Shared instance for formatting and parsing with "." as the decimal separator regardless
        /// of the user's culture; being static, any change affects all callers.
        /// </summary>
        public static NumberFormatInfo DecimalPoint = new NumberFormatInfo()
        {

            NumberDecimalSeparator = ".",
        };
        #endregion Consts
    }
}
