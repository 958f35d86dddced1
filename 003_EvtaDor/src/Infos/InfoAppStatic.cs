/*
 * Keeps one process-wide InfoApp, created by the static constructor, that other code reads and may
 * replace through Info. InfoItems forwards to that instance's Items, so each read rebuilds the
 * display list of whatever instance is current.
 */
namespace EvtaDor.Infos
{
    /// <summary>
    /// 
    /// </summary>
    public class InfoAppStatic
    {
        /// <summary>
        /// 
        /// </summary>
        public static InfoApp info;

        /// <summary>
        /// 
        /// </summary>
        static InfoAppStatic()
        {
            info = null;
            info = new InfoApp();
        }

        /// <summary>
        /// 
        /// </summary>
        public static InfoApp Info
        {
            // The setter swaps in a different instance; code holding the old instance or its Items
            // list keeps using the old one.
            get { return info; }
            set { info = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public static IInfoItems InfoItems
        {
            get
            {
                return info.Items;
            }
        }
    }
}
