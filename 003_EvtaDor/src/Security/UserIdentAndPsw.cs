/*
 * Checks and decodes a ten-digit user ident and a ten-letter password tied to the application.
 * CheckUserParams normalizes both strings, checks their lengths, checks the application letter at
 * position 2, and compares the last three letters with the keyed checksum from GetCheckSum. It
 * then derives an expiry date from the first two letters, stops at the first failure and records
 * it as a single EnumUserErr. SetUserParams is used separately to map the ident to a user type and
 * to decode password letters 3 to 6 into two group masks.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Controls;
    using System.Windows;
    using EvtaDor.Controls;
    using EvtaDor.Infos;
    /// <summary>
    /// 
    /// </summary>
    public class UserIdentAndPsw
    {
        /// <summary>
        /// Кодируются в первые два символа пароля.
        /// </summary>
        [Flags]
        public enum EnumUserType
        {
            /// <summary>
            /// The Name texts are read through AttributesUtils.GetDescriptionAttribute by the
            /// activation panel to label the user type.
            /// </summary>
            [Description(Name = "(Neuvedeno)")]
            None = 0,

            [Description(Name = "Uživatel-Host")]
            GstUser = 10,

            [Description(Name = "Uživatel-Reg")]
            RegUser = 11,

            [Description(Name = "Specialista-Host")]
            GstSpecial = 20,

            [Description(Name = "Specialista-Reg")]
            RegSpecial = 21,

            [Description(Name = "Expert")]
            RegExpert = 30,

            [Description(Name = "Admin")]
            RegAdmin = 50,
        }

        /// <summary>
        /// Кодируются в 3-й и 4-й групповыми символами пароля.
        /// </summary>
        [Flags]
        public enum EnumAddGroups : uint
        {
            /// <summary>
            /// The eight bits fill exactly one byte, which SetUserParams builds from two password
            /// letters, 4 bits each.
            /// </summary>
            None = 0,
            Group1 = 1 << 0,
            Group2 = 1 << 1,
            Group3 = 1 << 2,
            Group4 = 1 << 3,
            Group5 = 1 << 4,
            Group6 = 1 << 5,
            Group7 = 1 << 6,
            Group8 = 1 << 7,
            All = Group1 | Group2 | Group3 | Group4 | Group5 | Group6 | Group7 | Group8,
        }
        /// <summary>
        /// 
        /// </summary>
        [Flags]
        public enum EnumUserErr
        {
            /// <summary>
            /// Each failure in CheckUserParams stores exactly one of these values and returns, so
            /// they are read as single codes.
            /// </summary>
            [Description(Name = "...")]
            None = 0,

            [Description(Name = "Chyba(Kód)")]
            ErrUserIdent = 1,

            [Description(Name = "Chyba(Heslo)")]
            ErrUserPswd = 2,

            [Description(Name = "Chyba(Heslo2)")]
            ErrCrcPswd = 3,

            [Description(Name = "Chyba(Aplikace)")]
            ErrAppName = 4,

            [Description(Name = "Chyba(Aplikace2)")]
            ErrAppIdent = 5,

            [Description(Name = "Chyba(ČasPlatnosti)")]
            ErrTime = 6,

            [Description(Name = "Chyba(Jiná)")]
            ErrOther = 7
        }






        /// <summary>Проверка корректности пользователя</summary>
        /// <param name="appInfoItems">Все "используемые" данные о приложении или программе</param>
        /// <param name="userInfoItems">Все "используемые" данные о пользователе</param>
        /// <param name="keySign">Ключ</param>
        /// <param name="checkCRC">Флаг проверки контрольной суммы (кода идентификации)  в пароле</param>
        public static void CheckUserParams(InfoApp appInfoItems, InfoUser userInfoItems, string keySign, bool checkCRC = true)
        {
            // Both results are reset first, so an early return leaves UserType at None and only
            // the error that was found.
            userInfoItems.UserError = EnumUserErr.None;
            userInfoItems.UserType = EnumUserType.None;

            // Ident проверяем
            userInfoItems.Ident = GetOnlyValidItems(userInfoItems.Ident, nums: true, chars: false);
            // Only digits are kept, so a separator such as "0101-000011" still yields ten digits
            // and passes. The cleaned ident is written back to the user record.
            if (string.IsNullOrWhiteSpace(userInfoItems.Ident) || (userInfoItems.Ident.Length != 10))
            {
                userInfoItems.UserError = EnumUserErr.ErrUserIdent;
                return;
            }

            // Psw проверяем 1
            userInfoItems.Psw = GetOnlyValidItems(userInfoItems.Psw.ToUpper(), nums: false, chars: true);
            // The password is upper-cased, and only A to Z and '-' are kept, so "ab cd..." counts
            // as "ABCD...". The result must be exactly ten characters, which the index checks
            // below rely on.
            if (string.IsNullOrWhiteSpace(userInfoItems.Psw) || (userInfoItems.Psw.Length != 10))
            {
                userInfoItems.UserError = EnumUserErr.ErrUserPswd;
                return;
            }

            // Psw проверяем 2а
            if (userInfoItems.Psw[2] != 'Z')
            {
                if (userInfoItems.Psw[2] != 'X')
                {
                    // Position 2 is either 'Z' or 'X', which skip this check, or the first letter
                    // of the app's AppIdent. An empty AppIdent makes the [0] index throw here.
                    if (userInfoItems.Psw[2] != appInfoItems.Base.AppIdent[0])
                    {
                        userInfoItems.UserError = EnumUserErr.ErrAppIdent;
                        return;
                    }
                }
            }

            // Psw проверяем 2
            if (checkCRC)
            {
                // The checksum is three letters compared with password positions 7 to 9.
                // GetCheckSum returns an empty string on any exception, so a failure there always
                // shows up as ErrCrcPswd.
                string crc = GetCheckSum(appInfoItems: appInfoItems, userInfoItems: userInfoItems, keySign: keySign);
                if (crc != userInfoItems.Psw.Substring(7, 3))
                {
                    userInfoItems.UserError = EnumUserErr.ErrCrcPswd;
                    return;
                }
            }

            // Psw проверяем 3
            userInfoItems.TimeValid = ValidTimeTo(userInfoItems.Psw);
            // A null date means unlimited. Otherwise the password expires once the current local
            // time passes the computed date.
            if (userInfoItems.TimeValid != null)
            {
                if (DateTime.Now > userInfoItems.TimeValid)
                {
                    userInfoItems.UserError = EnumUserErr.ErrTime;
                    return;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userInfoItems"></param>
        public static void SetUserParams(InfoUser userInfoItems, bool checkPsw = true)
        {
            // The type and both group masks are cleared first, so every early return or caught
            // exception leaves them at None.
            userInfoItems.UserType = EnumUserType.None;
            userInfoItems.ExtraGroups = EnumAddGroups.None;
            userInfoItems.ExpermGroups = EnumAddGroups.None;
            try
            {
                int ident = Int32.MaxValue;
                // Ident digits 4 to 9 give a number from 0 to 999999; an ident shorter than ten
                // characters makes Substring throw and is reported as ErrOther.
                try { ident = int.Parse(userInfoItems.Ident.Substring(4, 6)); }      // Ident: 001234:зз:рррр
                catch { userInfoItems.UserError = UserIdentAndPsw.EnumUserErr.ErrOther; return; }


                // Ranges: 0 is Admin, 1–2 Expert, 3–9 Specialist-Reg, 10 Specialist-Guest,
                // 11–999990 User-Reg and 999999 User-Guest. A number from 999991 to 999998 matches
                // no branch and leaves UserType at None.
                if (ident == 0) { userInfoItems.UserType = UserIdentAndPsw.EnumUserType.RegAdmin; }
                else
                    if ((1 <= ident) && (ident <= 2)) { userInfoItems.UserType = UserIdentAndPsw.EnumUserType.RegExpert; }
                else
                if ((3 <= ident) && (ident <= 9)) { userInfoItems.UserType = UserIdentAndPsw.EnumUserType.RegSpecial; }
                else
                    if (ident == 10) { userInfoItems.UserType = UserIdentAndPsw.EnumUserType.GstSpecial; }
                else
                    if ((11 <= ident) && (ident <= 999990)) { userInfoItems.UserType = UserIdentAndPsw.EnumUserType.RegUser; }
                else
                    if (ident == 999999) { userInfoItems.UserType = UserIdentAndPsw.EnumUserType.GstUser; }




                if (userInfoItems.UserType == EnumUserType.RegAdmin)
                {
                    // Admins get all eight groups in both masks, and the password letters are not
                    // decoded.
                    userInfoItems.ExtraGroups = EnumAddGroups.All;
                    userInfoItems.ExpermGroups = EnumAddGroups.All;
                    return;
                }

                // Psw: xxYYGGSSzzz     (e&16^65   ==='A'<=e<='P')
                byte byteUIGE1 = (byte)(((userInfoItems.Psw[3] - 65) << 4) | (userInfoItems.Psw[4] - 65));
                userInfoItems.ExtraGroups = (EnumAddGroups)byteUIGE1;        // применение Flags

                // Password letters 5 and 6 are decoded the same way into the second group mask.
                byte byteUIGE2 = (byte)(((userInfoItems.Psw[5] - 65) << 4) | (userInfoItems.Psw[6] - 65));
                userInfoItems.ExpermGroups = (EnumAddGroups)byteUIGE2;       // применение Flags
            }
            catch
            {
                // A password too short for indexes 3 to 6 lands here and clears the results. No
                // UserError is set in this path.
                userInfoItems.UserType = EnumUserType.None;
                userInfoItems.ExtraGroups = EnumAddGroups.None;
                userInfoItems.ExpermGroups = EnumAddGroups.None;            // применение Flags
            }
        }

        /// <summary>
        /// На основе пароля, можно определить ДАТУ со ВРЕМЕНЕМ(!???) до которой он работает !!!
        /// если ответ NULL - то НИКОГДА
        /// </summary>
        /// <param name="userPswdStr"></param>
        /// <returns></returns>
        public static DateTime? ValidTimeTo(string userPswdStr)
        {
            // A blank password, one shorter than ten characters, or one starting with "ZZ" means
            // no expiry.
            if (string.IsNullOrWhiteSpace(userPswdStr)) { return null; }      // бесконечно
            if (userPswdStr.Length < 10) { return null; }                            // бесконечно
            if ((userPswdStr[0] == 'Z') && (userPswdStr[1] == 'Z')) { return null; } // бесконечно

            // иначе вычисляем дату = 2010-01-31 + userType число месяцев(wrkMonth)
            // wrkMonth = userType[0]-'A'*26 + userType[1]-'A'
            int index0 = (byte)(userPswdStr[0] - 'A');            // 0-25
            int index1 = (byte)(userPswdStr[1] - 'A');            // 0-25

            DateTime dt = new DateTime(2010, 1, 31);
            // The two letters form a base-26 month count added to the base date in the code. For
            // example, "AB" adds 1 month and "BA" adds 26. AddMonths clamps the day to the last
            // day of the target month, so one month after a 31st can land on the 28th.
            dt = dt.AddMonths((index0 * 26) + index1);

            return dt; // OK
        }

        /// <summary>
        /// Check Sum - CRC .....
        /// </summary>
        public static string GetCheckSum(InfoApp appInfoItems, InfoUser userInfoItems, string keySign)
        {
            try
            {
                var sb = new StringBuilder();
                // The signed text is built in a fixed order, so changing the order or any part
                // changes every checksum. Position 2 of the password chooses what is included: 'Z'
                // drops both AppIdent and System, 'X' drops only AppIdent, 'Y' drops only System,
                // and any other letter keeps both.
                sb.Append(appInfoItems.Base.ProjName);
                sb.Append(appInfoItems.Base.AppNameShort);
                if (userInfoItems.Psw[2] != 'Z')
                {
                    if (userInfoItems.Psw[2] != 'X')
                    {
                        sb.Append(appInfoItems.Base.AppIdent);
                    }
                }
                if (userInfoItems.Psw[2] != 'Z')
                {
                    if (userInfoItems.Psw[2] != 'Y')
                    {
                        sb.Append(appInfoItems.Base.System);
                    }
                }
                sb.Append(appInfoItems.Base.Language);

                // Area, location, ident and password are read from InfoUserStatic.Info, not from
                // userInfoItems. The result therefore reflects the argument only when both refer
                // to the same record.
                sb.Append(InfoUserStatic.Info.TargetArea);
                sb.Append(InfoUserStatic.Info.TargetLocation);
                sb.Append(InfoUserStatic.Info.Ident);
                // Only the first seven password characters are signed, because the last three hold
                // the checksum itself.
                sb.Append(InfoUserStatic.Info.Psw.Substring(0, 7));

                // HMAC-SHA256 with keySign as the key, both encoded as UTF-8, gives 32 bytes.
                byte[] datas = HashAndSignatureStatic.CreateHashHMACSHA256AsBytes(key: keySign, textIn: sb.ToString(), encoding: null);

                // The largest possible sum is 4·255 + 127 + 2·32·255 = 17467, which is below 26³ =
                // 17576, so three base-26 letters hold any result.
                int datasValue = datas[4] + datas[3] + datas[2] + datas[1] + (0x7F & datas[0]);
                foreach (var itemByte in datas) { datasValue += 2 * itemByte; }

                string outStr = string.Empty;
                for (int i = 0; i < 3; i++)
                {
                    // The digits are taken least significant first and prepended, so the string
                    // reads most significant first. For example, 703 gives 1, then 1, then 1,
                    // which makes "BBB" (1·676 + 1·26 + 1).
                    int index = datasValue % 26;
                    datasValue /= 26;
                    outStr = ((char)('A' + index)).ToString() + outStr;
                }

                return outStr;
            }
            catch
            {
                // This also covers a password shorter than seven characters, where Substring
                // throws.
                return string.Empty;
            }
        }

        /// <summary>
        /// Выдергиваем из входной строки только цифры и/или заглавные английские символы.
        /// </summary>
        /// <param name="strData"></param>
        /// <param name="nums"></param>
        /// <param name="chars"></param>
        /// <returns></returns>
        public static string GetOnlyValidItems(string strData, bool nums, bool chars)
        {
            // Null, empty or whitespace input gives an empty string.
            if (string.IsNullOrWhiteSpace(strData))
            {
                return string.Empty;
            }

            // Upper-casing first lets lower-case letters count as valid.
            strData = strData.ToUpper();

            var sb = new StringBuilder();
            foreach (var item in strData)
            {
                if (nums)
                {
                    if ((('0' <= item) && (item <= '9')))
                    {
                        sb.Append(item);
                    }
                }
                if (chars)
                {
                    // '-' is kept along with the letters, so it counts toward the password's ten
                    // characters. If both flags are false, nothing is kept and the result is
                    // empty.
                    if ((('A' <= item) && (item <= 'Z')) || (item == '-'))
                    {
                        sb.Append(item);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Выдергиваем 7 символов пароля.
        /// </summary>
        /// <param name="userPswd"></param>
        /// <returns></returns>
        public static string GetUserPswFirstPart(string userPswd)
        {
            if (string.IsNullOrWhiteSpace(userPswd))
            {
                return "---";
            }
            string res = GetOnlyValidItems(userPswd, false, true);
            // Fewer than seven kept characters gives the same "---" marker as empty input. For
            // example, "ab1cd" keeps only "ABCD".
            if (res.Length < 7)
            {
                return "---";
            }

            return res.Substring(0, 7);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        public static string GetFrendlyStringFromGroups(EnumAddGroups groups)
        {
            // For a flags enum, ToString gives a comma list such as "Group1, Group3", or "All"
            // when every bit is set, or "None" for zero. The replacements turn these into "1, 3",
            // "Všechny" or "(žádné)".
            string outStr = groups.ToString();
            outStr = outStr.Replace("None", "(žádné)");
            outStr = outStr.Replace("Group", "");
            outStr = outStr.Replace("All", "Všechny");
            return "Skupiny " + outStr;
        }
    }
}
