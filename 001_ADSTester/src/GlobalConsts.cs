
/*
 * Holds the window-title strings, the symmetric 16-bit and 24-bit sample ranges used for graph
 * scaling, and the measurement-parameter command code.
 */
namespace ADSTester
{
    class GlobalConsts
    {
        public const string  AppNameStr = "ADS Tester";
        public const string  AppVersionStr = " [V01.01.000]";

        public const int ConstValue16bitsMin = -32767;
        public const int ConstValue16bitsMax = 32767;

        public const int ConstValue24bitsMin = -8388607;
        public const int ConstValue24bitsMax = 8388607;

        public enum EnumDeviceExtCmdsExt : byte { MeasureParms = 51,}
    }
}
