/*
 * Interface for a headed, styled key/value list that is read one pair per NextInfoItem call, which
 * fills both ref arguments and returns an item state.
 */
namespace EvtaDor.Infos
{
    public enum EnumItemState
    {
        None = 0,
        Valid = 1,
        InValid = 2,
        NoMore = 3,
    }

    public interface IInfoItems
    {
        string Header { get; set; }
        InfoItemsConst.EnumShowType ShowType { get; set; }
        EnumItemState NextInfoItem(ref string key, ref string value, bool first = false);
    }
}
