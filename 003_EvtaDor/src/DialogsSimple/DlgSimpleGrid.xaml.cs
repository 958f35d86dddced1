/*
 * Dialog window that hands its main grid to callers through GridMain for content built in code;
 * Header is a write-only way to set the window title.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleGrid : Window
    {
        public string Header
        {
            set
            {
                this.Title = value;
            }
        }

        public Grid GridMain
        {
            get
            {
                return this.gMain;
            }
        }


        public DlgSimpleGrid()
        {
            InitializeComponent();
        }
    }
}
