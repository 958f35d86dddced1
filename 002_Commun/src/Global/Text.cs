using System.Text;

namespace Commun.Global
{
    public class Text
    {
        /// <summary>
        /// A key with no text, or a failed lookup, gives the key in brackets.
        /// </summary>
        public static string GetText(string strKey)
        {
            try
            {
                return CommunAppBase.Properties.Resources.ResourceManager.GetString(strKey) ?? "[" + strKey + "]";
            }
            catch
            {
                return "["+ strKey + "]";
            }
        }
    }
}
