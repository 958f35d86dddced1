/*
 * Modal text-entry dialog: callers set the title, prompt, starting text and button captions
 * through string properties, read TextEdit after ShowDialog returns, and tell OK from Cancel by
 * the dialog result. On load and on every resize the edit box gets focus, and a resize also
 * recomputes its font size from the box's current size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvtaDor.AppWPF;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleTextBox : Window
    {

        public string TextTitle
        {
            get
            {
                return this.Title;
            }

            set
            {
                this.Title = value;
            }
        }

        public string TextInfo
        {
            get
            {
                return this.Label.Text;
            }

            set
            {
                this.Label.Text = value;
            }
        }

        public string TextEdit
        {
            get
            {
                return this.Text.Text;
            }

            set
            {
                this.Text.Text = value;
            }
        }

        public string TextButtonCancel
        {
            get
            {
                return this.buttonCancel.Text;
            }

            set
            {
                this.buttonCancel.Text = value;
            }
        }

        public string TextButtonOK
        {
            get
            {
                return this.buttonOK.Text;
            }

            set
            {
                this.buttonOK.Text = value;
            }
        }



        public DlgSimpleTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog, so no explicit Close is
        /// needed here or in the OK handler.
        /// </summary>
        private void ButtonCancelOnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ButtonOKOnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }


        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            this.Text.Focus();
        }



        private void WindowSizeChanged(object sender, SizeChangedEventArgs e)
        {

            // Example: if FindFont returns a font of size 20 for the sample "AAA" at the box's
            // current width and height, the font size becomes 22. The System.Drawing font is
            // disposed straight after its size is read.
            System.Drawing.Font f = Text01.FindFont("AAA", (int)this.Text.ActualWidth, (int)this.Text.ActualHeight);
            this.Text.FontSize = f.Size * 1.1;
            f.Dispose();

            this.Text.Focus();
        }

    }
}
