/*
 * Flag enums that configuration can combine bitwise to switch activation and validation behaviour;
 * each value is a separate power of two.
 */
namespace EvtaDor.Security
{
    using System;

    public class AppActConstants
    {
        [Flags]
        public enum EnumAppActFlags
        {
            None = 0,
            ActivationAny = 1,
            ActivationReq = 2,
            /// <summary>
            /// Check skips the device-hash comparison when this is set.
            /// </summary>
            NoDevIdent = 4,
        }
    }

    public class AppValidConstants
    {
        [Flags]
        public enum EnumAppValidFlags
        {
            None = 0,
            ValidationReq = 1,
        }
    }

    public class UserValidConstants
    {
        [Flags]
        public enum EnumUserValidFlags
        {
            None = 0,
            ValidationReq = 1,
        }
    }
}
