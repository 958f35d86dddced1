/*
 * Dialog window that hands its markup-defined data grid to callers through DG, so they can fill
 * and read it directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleDataGrid : Window
    {

        public System.Windows.Controls.DataGrid DG
        {
            get { return this.dgData; }
        }

        public DlgSimpleDataGrid()
        {
            InitializeComponent();
        }
    }
}
