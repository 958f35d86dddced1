using System.Text;

namespace Commun.Global
{
    public class Text
    {
        /// <summary>
        /// If resource lookup throws, the key comes back in brackets.
        /// </summary>
        public static string GetText(string strKey)
        {
            try
            {
                return CommunAppBase.Properties.Resources.ResourceManager.GetString(strKey);
            }
            catch
            {
                return "["+ strKey + "]";
            }
        }
    }
}
