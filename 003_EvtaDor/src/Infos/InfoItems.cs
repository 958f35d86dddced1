/*
 * Wraps a Dictionary with a header and display flags, and walks its entries one at a time as
 * strings. NextInfoItem keeps its position in a shared index field, so a walk must start with
 * first set to true, and two walks over the same instance cannot run interleaved.
 * OnPropertyChanged tells bound listeners that the values changed, under the property name
 * "Values".
 */
namespace EvtaDor.Infos
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;

    /// <summary>
    /// 
    /// </summary>
    public class InfoItems<T, U> : IInfoItems, INotifyPropertyChanged
    {
        /// <summary>
        /// 
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public InfoItemsConst.EnumShowType ShowType { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public EnumItemState NextInfoItem(ref string key, ref string value, bool first)
        {
            // Passing first as true restarts at entry 0; every other call advances by one. Because
            // the index is advanced before the bounds check, calls after NoMore keep returning
            // NoMore.
            if (first)
            {
                index = 0;
            }
            else
            {
                index++;
            }

            if (index >= items.Keys.Count)
            {
                return EnumItemState.NoMore;
            }

            // ElementAt on a Dictionary enumerates from the start on each call, so walking n
            // entries costs on the order of n squared steps.
            var item = items.ElementAt(index);
            try
            {
                key = item.Key.ToString();
                value = item.Value.ToString();
            }
            catch
            {
                // A null key or value makes ToString() throw, which is reported as InValid. The
                // key may already have been assigned when the value fails. The walk can continue
                // with the next call, because the index has already moved.
                return EnumItemState.InValid;
            }

            if (!string.IsNullOrWhiteSpace(key))
            {
                // Keys beginning with "_" are blanked, so the caller shows the value without a
                // label. For example, "_Name" becomes an empty key.
                if (key.StartsWith("_")) { key = string.Empty; }
            }

            return EnumItemState.Valid;
        }

        /// <summary>
        /// 
        /// </summary>
        private Dictionary<T, U> items = new Dictionary<T, U>();

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<T, U> Items
        {
            get { return items; }
        }

        /// <summary>
        /// 
        /// </summary>
        private int index = 0;

        /// <summary>
        /// 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 
        /// </summary>
        public void OnPropertyChanged()
        {
            if (this.PropertyChanged != null)
            {
                // The event is raised with the name "Values" rather than "Items", so bindings must
                // listen for that name.
                this.PropertyChanged(this, new PropertyChangedEventArgs("Values"));
            }
        }
    }
}
