/*
 * Blank dialog window that hands its root grid to callers through GridBase, so they build the
 * whole content in code.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleEmpty : Window
    {

        public DlgSimpleEmpty()
        {
            InitializeComponent();
        }


        public Grid GridBase
        {
            get
            {
                return this.GridBase01;
            }
        }
    }
}
