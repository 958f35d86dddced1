/*
 * Builds a WPF grid table from a two-dimensional array of TableOneBlock cells indexed [column,
 * row]. CreateVisibleTable creates a TextBlock and a Border for each cell and stores them back in
 * the block, so later Text changes update the screen. SetTexts writes to each cell's border, which
 * exists only after CreateVisibleTable has run on that array. HeaderText is shared static state,
 * read only when the Header create flag is passed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvtaDor.Graphics;

namespace EvtaDor.WPFTable
{
    public class WPFTableMain
    {
        /// <summary>
        /// Values are combined with the | operator; Horizontal and Vertical together make SetTexts
        /// step diagonally.
        /// </summary>
        public enum EnumTextsFlags
        {
            None = 0x00,
            Vertical = 0x01,
            Horizontal = 0x02,
            Header = 0x04
        }

        [Flags]
        public enum EnumCreateFlags
        {
            None = 0x00,
            Header = 0x01
        }

        /// <summary>
        /// Each non-blank line becomes a bold row above the table. It must be non-null whenever the
        /// Header create flag is used.
        /// </summary>
        public static string[] HeaderText = null;

        public static TableOneBlock[,] CreateEmptyTable(int col, int row)
        {
            // Example: CreateEmptyTable(3, 2) gives six blocks, with GetLength(0) equal to 3
            // columns and GetLength(1) equal to 2 rows.
            TableOneBlock[,] tableOut = new TableOneBlock[col, row];

            for (int r = 0; r < row; r++)
            {
                for (int c = 0; c < col; c++)
                {
                    tableOut[c, r] = new TableOneBlock();
                }
            }

            return tableOut;
        }

        public static void SetTextsDefaultToAll(TableOneBlock[,] table, string textDefault)
        {
            foreach (var tableBlock in table)
            {
                // Goes through the Text setter, so cells that are already shown update their
                // TextBlock as well.
                tableBlock.Text = textDefault;
            }
        }

        /// <summary>
        /// Writes the texts into consecutive cells starting at (col, row), stepping after each one.
        /// Example: Horizontal from (1,0) with three texts fills (1,0), (2,0) and (3,0). With
        /// neither direction flag, every text lands in the same cell and the last one wins.
        /// Stepping past the array bounds throws.
        /// </summary>
        public static void SetTexts(TableOneBlock[,] table, EnumTextsFlags dir, int col, int row, System.Windows.Media.Color color, params string[] texts)
        {
            foreach (var text in texts)
            {
                table[col, row].Text = text;
                table[col, row].border.Background = Brushes.GetSolidColorBrush(color);

                // The Header flag is only ever added here, never cleared.
                if (dir.HasFlag(EnumTextsFlags.Header))
                    table[col, row].TextFlags |= EnumTextsFlags.Header;

                if (dir.HasFlag(EnumTextsFlags.Horizontal))
                    col += 1;

                if (dir.HasFlag(EnumTextsFlags.Vertical))
                    row += 1;
            }
        }

        public static Border CreateVisibleTable(TableOneBlock[,] table, EnumCreateFlags flags = EnumCreateFlags.None)
        {
            Grid gridInside = new Grid();

            // Vytvoření prázdné tabulky
            for (int col = 0; col < table.GetLength(0); col++)
                gridInside.ColumnDefinitions.Add(new ColumnDefinition());

            // Equal star weights share the height evenly among rows; columns get equal star widths
            // by default.
            for (int row = 0; row < table.GetLength(1); row++)
                gridInside.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star) });


            // Naplnění tabulky
            for (int row = 0; row < table.GetLength(1); row++)
            {
                for (int col = 0; col < table.GetLength(0); col++)
                {
                    var blockDef = table[col, row];
                    if (blockDef == null) continue;

                    // A second call creates new controls, so colors set on the earlier borders are
                    // not carried over.
                    blockDef.textBlock = new TextBlock() { Text = blockDef.Text };
                    blockDef.border = new Border()
                    {
                        BorderThickness = new Thickness(!blockDef.TextFlags.HasFlag(EnumTextsFlags.Header) ? 1 : 2),
                        BorderBrush = Brushes.GetSolidColorBrush(System.Windows.Media.Colors.Black),
                        Child = new Viewbox() { Child = blockDef.textBlock }
                    };
                    gridInside.Children.Add(blockDef.border);
                    Grid.SetColumn(blockDef.border, col);
                    Grid.SetRow(blockDef.border, row);
                }
            }

            // Vytvoření gridu pomocí borderu
            var gridOut = new Grid();
            // Each header line gets star weight 10 and the table gets 90. Example: with two header
            // lines, the table takes 90 of 110 height parts.
            if (flags.HasFlag(EnumCreateFlags.Header))
            {
                foreach (var codeRow in HeaderText)
                {
                    // Blank lines are skipped and get no row.
                    if (string.IsNullOrWhiteSpace(codeRow)) continue;
                    gridOut.RowDefinitions.Add(new RowDefinition() { Height =  new GridLength(10, GridUnitType.Star) });
                    var textBlock = new TextBlock() { Text=codeRow, FontWeight=System.Windows.FontWeights.Bold};
                    var viewBox = new Viewbox() { Child=textBlock, Margin=new Thickness(10, 5, 10, 5) };
                    gridOut.Children.Add(viewBox);
                    Grid.SetRow(viewBox, gridOut.RowDefinitions.Count - 1);
                }
                gridOut.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(90, GridUnitType.Star) });
                gridOut.Children.Add(gridInside);
                Grid.SetRow(gridInside, gridOut.RowDefinitions.Count - 1);
            }
            else
            {
                gridOut.Children.Add(gridInside);
            }

            return new Border() { Child =  gridOut, BorderThickness = new Thickness(4), BorderBrush = Brushes.GetSolidColorBrush(System.Windows.Media.Colors.Black) };
        }

    }

    public class TableOneBlock
    {
        private string text = string.Empty;
        public string Text
        {
            get { return text; }
            // Keeps the stored text and the displayed TextBlock in step once the cell has been
            // rendered.
            set 
            { 
                text = value;
                if (textBlock != null)
                    textBlock.Text = text;
            }
        }
        public WPFTableMain.EnumTextsFlags TextFlags { get; set; }

        /// <summary>
        /// Set by CreateVisibleTable; null until then.
        /// </summary>
        public Border border = null;
        public TextBlock textBlock = null;
    }
}
