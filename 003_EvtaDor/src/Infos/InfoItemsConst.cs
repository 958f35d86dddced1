namespace EvtaDor.Infos
{
    /// <summary>
    /// Holds only the display-option flags used by IInfoItems.ShowType; the class itself has no
    /// members to instantiate for.
    /// </summary>
    public class InfoItemsConst
    {
        #region enum Region

        /// <summary>
        /// Values sit in separate bit groups (layout, alignment, separator, key visibility), so one
        /// option from each group can be combined with bitwise OR.
        /// </summary>
        public enum EnumShowType
        {
            /// <summary>
            /// Zobrazit polozky
            /// </summary>
            ItemShow = 0x0001,
            /// <summary>
            /// Samostatne radky
            /// </summary>
            Lines = 0x0002,
            /// <summary>
            /// Tabulkovy plan
            /// </summary>
            Tablet = 0x0004,
            /// <summary>
            /// Zobrazit hlavicku
            /// </summary>
            HeaderShow = 0x0008,
            /// <summary>
            /// Leve zarovnani
            /// </summary>
            Left = 0x0100,
            /// <summary>
            /// Stredove zarovnani(pouze tabulkovy plan)
            /// </summary>
            Center = 0x0200,
            /// <summary>
            /// Zadat "=" nekdy zvyklost
            /// </summary>
            Equivalent = 0x010000,
            /// <summary>
            /// Oddelit ":"
            /// </summary>
            Colon = 0x020000,
            /// <summary>
            /// Klice nebudou videt
            /// </summary>
            NoKey = 0x1000000,
            
        }

        #endregion enum
    }
}
