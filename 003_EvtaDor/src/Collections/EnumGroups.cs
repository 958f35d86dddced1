/*
 * Bit flags for four groups; All (0x0F) is First through Fourth combined.
 */
namespace EvtaDor.Collections
{
    #region enum Region

    public enum EnumGroups : uint
    {
        None = 0x00,
        First = 0x01,
        Second = 0x02,
        Third = 0x04,
        Fourth = 0x08,
        All = 0x0F,

    }


    #endregion enum

}
