using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleTabs : Window
    {

        public string TextHeader
        {
            set
            {
                this.Title = value;
            }
        }

        public TabControl Tabs
        {
            get
            {
                return this.TabControlMain;
            }
        }

        /// <summary>
        /// Zjišťuje výsledek dialogového okna
        /// </summary>
        public bool? DialogResult { get; set; }

        public DlgSimpleTabs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close is called explicitly because the hidden DialogResult does not close the window.
        /// </summary>
        private void OKButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
    }
}
