/*
 * Keeps a process-wide list of InfoAuthor entries, which callers fill through Infos. InfoItemss
 * builds a fresh list of each author's display items on every read, in list order.
 */
namespace EvtaDor.Infos
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// 
    /// </summary>
    public class InfoAuthorsStatic
    {
        /// <summary>
        /// 
        /// </summary>
        private static List<InfoAuthor> infos;

        /// <summary>
        /// 
        /// </summary>
        static InfoAuthorsStatic()
        {
            infos = null;
            infos = new List<InfoAuthor>();
        }

        /// <summary>
        /// 
        /// </summary>
        public static List<InfoAuthor> Infos
        {
            // The live list is returned, so callers add and remove authors directly on it.
            get { return infos; }
        }

        /// <summary>
        /// 
        /// </summary>
        public static List<IInfoItems> InfoItemss
        {
            get
            {
                List<IInfoItems> res = new List<IInfoItems>();
                foreach (var item in infos)
                {
                    // Reading Items refreshes each author's list from its current fields before it
                    // is collected.
                    res.Add(item.Items);
                }
                return res;
            }
        }
    }
}
