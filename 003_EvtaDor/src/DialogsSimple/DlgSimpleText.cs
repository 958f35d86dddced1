/*
 * Shows a modal message with optional No and Yes buttons on a blank DlgSimpleEmpty window and
 * records which button closed it. ShowDailog builds the layout in code: the message, scaled to
 * fit, fills the top four fifths of the window, and a button row made through CreateButton fills
 * the bottom fifth. Result is read after ShowDailog returns.
 */
using System.Windows;
using System.Windows.Controls;
using static EvtaDor.Delegates.DelegatesUniversal;

namespace EvtaDor.DialogsSimple
{
    public class DlgSimpleText
    {
        public enum EnumButtons
        {
            None = 0x00,
            Yes = 0x01,
            No = 0x02,
            /// <summary>
            /// These are flags, so YesNo is 3 and HasFlag picks each button out of it.
            /// </summary>
            YesNo = Yes + No,
        }

        /// <summary>
        /// One window per instance, and ShowDailog adds rows and content to it; a closed WPF window
        /// cannot be shown again, so each instance gives one dialog.
        /// </summary>
        DlgSimpleEmpty dlgSimpleEmpty = new DlgSimpleEmpty();

        public Window Owner { get; set; }
        public string TextDailog { get; set; }
        public string TextMain { get; set; }

        public EnumButtons Buttons { get; set; }
        public EnumButtons Result { get; private set; }

        public Window DlgWindow
        {
            get { return this.dlgSimpleEmpty; }
        }


        public void ShowDailog()
        {
            // Cleared first, so closing the window without a button leaves None.
            Result = EnumButtons.None;

            this.dlgSimpleEmpty.Owner = this.Owner;
            dlgSimpleEmpty.Width = 500;
            dlgSimpleEmpty.Height = 300;
            dlgSimpleEmpty.Title = TextDailog;

            // Star heights 80 and 20 give the text four fifths of the grid's height and the
            // buttons one fifth; for example, 200 and 50 of 250.
            dlgSimpleEmpty.GridBase.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80, GridUnitType.Star) });
            dlgSimpleEmpty.GridBase.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Star) });

            // The Viewbox scales the wrapped text block to the size of the top row.
            Viewbox vbMain = new Viewbox { Child = new TextBlock { Text = TextMain, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5) } };
            dlgSimpleEmpty.GridBase.Children.Add(vbMain);
            Grid.SetRow(vbMain, 0);

            if (Buttons != EnumButtons.None)
            {
                Grid gButtons = new Grid();

                if (Buttons.HasFlag(EnumButtons.No))
                {
                    // No goes in column 0 and Yes in column 1, so when both are shown No is on the
                    // left.
                    CreateButton(gButtons, 0, "Ne", delegate
                    {
                        this.Result = EnumButtons.No;
                        // Setting DialogResult on a window opened with ShowDialog closes it and
                        // lets ShowDailog return.
                        dlgSimpleEmpty.DialogResult = true;
                        dlgSimpleEmpty.Close();
                    });
                }

                if (Buttons.HasFlag(EnumButtons.Yes))
                {
                    CreateButton(gButtons, 1, "Ano", delegate
                    {
                        this.Result = EnumButtons.Yes;
                        dlgSimpleEmpty.DialogResult = true;
                        dlgSimpleEmpty.Close();
                    });
                }

                dlgSimpleEmpty.GridBase.Children.Add(gButtons);
                Grid.SetRow(gButtons, 1);
            }

            dlgSimpleEmpty.ShowDialog();
        }

        void CreateButton(Grid grid, int pos, string text, DelegateUniversalVoidToVoid click)
        {
            Button button = new Button
            {
                Margin = new Thickness(3),
                Content = new Viewbox { Child = new TextBlock { Text = text, FontWeight = FontWeights.Bold, Margin = new Thickness(2) } }
            };

            button.Click += delegate 
            {
                if (click != null)
                {
                    click();
                }
            };

            // Each call adds one star column of equal weight, so two buttons split the row in
            // half.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            grid.Children.Add(button);
            Grid.SetColumn(button, pos);
        }
    }
}
