/*
 * Holds one author entry as six strings and presents them as an InfoItems list for display. Header
 * becomes the list's header. The other values are stored under keys that start with "_", which
 * NextInfoItem turns into empty labels, so only the values are shown.
 */
namespace EvtaDor.Infos
{
    using System.Xml.Serialization;

    /// <summary>
    /// 
    /// </summary>
    public class InfoAuthor
    {
        /// <summary>
        /// 
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string Info { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string Contact { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public IInfoItems Items
        {
            get
            {
                Refresh();
                return items;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private InfoItems<string, string> items = null;

        /// <summary>
        /// 
        /// </summary>
        private void Refresh()
        {
            if (items == null)
            {
                // The list is created once and reused, so any handler attached to it survives
                // later refreshes.
                items = new InfoItems<string, string>() { ShowType = InfoItemsConst.EnumShowType.ItemShow | InfoItemsConst.EnumShowType.HeaderShow };
            }

            // Clearing is required before re-adding, because Dictionary.Add throws on a key that
            // is already present.
            items.Items.Clear();

            items.Header = Header;
            // The "_" prefix hides the key when the list is walked with NextInfoItem. A null value
            // here makes that entry report InValid.
            items.Items.Add("_Info", Info);
            items.Items.Add("_Name", Name);
            items.Items.Add("_Contact", Contact);
            items.Items.Add("_Address", Address);
            items.Items.Add("_Note", Note);
        }
    }
}
