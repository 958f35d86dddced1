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
        /// The hidden DialogResult does not close the window; the window's own DialogResult closes
        /// the modal dialog and gives ShowDialog its result.
        /// </summary>
        private void OKButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            base.DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
    }
}
