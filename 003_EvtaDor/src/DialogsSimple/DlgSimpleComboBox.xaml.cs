/*
 * Dialog window whose code only loads the layout defined in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleComboBox : Window
    {

        public DlgSimpleComboBox()
        {
            InitializeComponent();
        }

    }
}
