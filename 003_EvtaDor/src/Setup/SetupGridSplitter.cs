/*
 * Saves and restores, as one XML attribute, the pixel height of the grid row directly above a
 * GridSplitter.
 */
namespace EvtaDor.Setup
{
    using System.Windows.Controls;
    using System.Xml.Serialization;

    /// <summary>
    /// Konfig a nastaveni stavu jedneho splitteru v gridu. Splitter nastavuje velkost riadku v gridze
    /// ked sa posuva o mys
    /// 2016-03-15
    /// </summary>
	[XmlRoot("GridSplitter")]
	public class SetupGridSplitter
	{
        [XmlAttribute("Value")]
        public int value = 0;

        /// <summary>
        /// Ziska hodnotu GridLength pre velkost riadku kde je grid splitter
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridSplitter"></param>
        public void GetValue(Grid grid, GridSplitter gridSplitter)
        {
            try
            {
                // Reads the row before the splitter's row. A splitter in row 0 gives index -1,
                // which throws, so 0 is stored.
                value = (int)grid.RowDefinitions[Grid.GetRow(gridSplitter) - 1].ActualHeight;
            }
            catch
            {
                value = 0;
            }
        }

        /// <summary>
        /// Nastavi hodnotu GridLength pre velkost riadku kde je grid splitter
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridSplitter"></param>
        /// <param name="valueMin"></param>
        /// <param name="valueMax"></param>
        public void SetValue(Grid grid, GridSplitter gridSplitter, int valueMin=50, int valueMax=int.MaxValue)
        {
            // Clamps before applying, so the stored value changes even if applying fails; a saved
            // 0 becomes 50. If valueMin is above valueMax, valueMax wins.
            if (value < valueMin) value = valueMin;
            if (value > valueMax) value = valueMax;

            try
            {
                // Sets a fixed pixel height. Errors such as a missing row are ignored.
                grid.RowDefinitions[Grid.GetRow(gridSplitter) - 1].Height = new System.Windows.GridLength(value);
               
            }
            catch
            {               
            }
        }
	}
}
