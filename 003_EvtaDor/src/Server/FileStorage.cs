using System.Threading.Tasks;
using System.Windows;
using static EvtaDor.Security.UserIdentAndPsw;
using static EvtaDor.Server.HttpServeDirAndFileUtils;

namespace EvtaDor.Server
{
    /// <summary>
    /// Chooses whether stored data is treated as text or binary.
    /// </summary>
    public enum EnumDataType
    {
        Text = 0,
        Binary = 1,
    }

    /// <summary>
    /// A smaller contract than EvtaDor.FileStorage.IFileStorage; here StoreFileAsText returns an int
    /// result.
    /// </summary>
    public interface IFileStorage
    {
        Task<string> ActionSpecial(EnumServerAction action);
        Task<int> StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None);
    }
}
