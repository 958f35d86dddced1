/*
 * Shows one or more info-item sources as a vertical stack of labels in the grid gItems, under a
 * group box whose caption comes from Header. Setting Value or Values runs its property callback.
 * The callback moves the PropertyChanged subscription from the old object to the new one and calls
 * ReShow, and later change notifications call ReShow again. ReShow rebuilds the grid from scratch
 * each time. It pulls entries from each source through NextInfoItem and lays out one row per
 * header and per valid entry, formatted by the source's ShowType flags.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using EvtaDor.Infos;
using static EvtaDor.Infos.InfoItemsConst;

namespace EvtaDor.GUIControls
{
    public partial class CtrlOutUCInfoItems : UserControl
    {
        /// <summary>
        /// Copies each new caption straight into gbHeader; this callback is the only link between
        /// the property and the group box.
        /// </summary>
        public static readonly DependencyProperty PropertyHeader = DependencyProperty.Register(
                "Header",
                typeof(string),
                typeof(CtrlOutUCInfoItems),
                new PropertyMetadata(null, (sender, args) =>
                {
                    CtrlOutUCInfoItems ctrl = (CtrlOutUCInfoItems)sender;
                    ctrl.gbHeader.Header = (string)args.NewValue;
                }));
        /// <summary>
        /// Single-source form. Unsubscribing from the old object before subscribing to the new one
        /// stops a replaced source from triggering redraws. The new object is wrapped in a
        /// one-element list so ReShow treats both properties alike, and null clears the grid.
        /// </summary>
        public static readonly DependencyProperty PropertyValue = DependencyProperty.Register(
            "Value",
            typeof(IInfoItems),
            typeof(CtrlOutUCInfoItems),
            new PropertyMetadata(null, (sender, args) =>
            {
                CtrlOutUCInfoItems ctrl = (CtrlOutUCInfoItems)sender;

                INotifyPropertyChanged infoItems = null;
                infoItems = args.OldValue as INotifyPropertyChanged;
                if (infoItems != null) infoItems.PropertyChanged -= ctrl.ValuePropertyChanged;
                infoItems = args.NewValue as INotifyPropertyChanged;
                if (infoItems != null) infoItems.PropertyChanged += ctrl.ValuePropertyChanged;

                ctrl.ReShow(args.NewValue == null ? null : new List<IInfoItems> { (IInfoItems)args.NewValue });
            }));
        /// <summary>
        /// Works like Value but passes the list to ReShow as is. The subscription happens only if
        /// the list object itself implements INotifyPropertyChanged; changes inside the listed
        /// items are not watched here.
        /// </summary>
        public static readonly DependencyProperty PropertyValues = DependencyProperty.Register(
           "Values",
           typeof(List<IInfoItems>),
           typeof(CtrlOutUCInfoItems),
           new PropertyMetadata(null, (sender, args) =>
           {
               CtrlOutUCInfoItems ctrl = (CtrlOutUCInfoItems)sender;

               INotifyPropertyChanged infoItems = null;
               infoItems = args.OldValue as INotifyPropertyChanged;
               if (infoItems != null) infoItems.PropertyChanged -= ctrl.ValuesPropertyChanged;
               infoItems = args.NewValue as INotifyPropertyChanged;
               if (infoItems != null) infoItems.PropertyChanged += ctrl.ValuesPropertyChanged;

               ctrl.ReShow((List<IInfoItems>)args.NewValue);
           }));

        public CtrlOutUCInfoItems()
        {
            InitializeComponent();
        }

        public string Header
        {
            get { return (string)GetValue(PropertyHeader); }
            set { SetValue(PropertyHeader, value); }
        }

        /// <summary>
        /// Any property change on the single source rebuilds the whole grid; the sender is the
        /// source itself, so it is wrapped as in the Value callback.
        /// </summary>
        private void ValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ReShow(new List<IInfoItems> { (IInfoItems)sender });
        }
        public IInfoItems Value
        {
            get { return (IInfoItems)GetValue(PropertyValue); }
            set { SetValue(PropertyValue, value); }
        }

        private void ValuesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ReShow((List<IInfoItems>)sender);
        }
        public List<IInfoItems> Values
        {
            get { return (List<IInfoItems>)GetValue(PropertyValues); }
            set { SetValue(PropertyValues, value); }
        } 

        /// <summary>
        /// Every call first removes all children, rows and columns, so row numbering restarts at
        /// zero and nothing from an earlier layout survives.
        /// </summary>
        private void ReShow( List<IInfoItems> iInfoItemss )
        {
            gItems.Children.Clear();
            gItems.RowDefinitions.Clear();
            gItems.ColumnDefinitions.Clear();

            // Null or empty input leaves the grid empty, which is how clearing Value or Values
            // blanks the control.
            if (iInfoItemss == null || iInfoItemss.Count == 0) return;

            // Only the first source decides whether a two-column key/value table is used, split
            // 70:30 by star sizing; later sources cannot add the columns.
            if (iInfoItemss[0].ShowType.HasFlag(EnumShowType.Tablet))
            {
                gItems.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70,GridUnitType.Star)});
                gItems.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30,GridUnitType.Star)});
            }

            bool first = true;
            int row = 0;

            // NextInfoItem fills key and value by reference entry by entry. Before each source
            // both are reset and first is true, so enumeration starts at the beginning of that
            // source.
            string key   = string.Empty;
            string value = string.Empty;
            foreach (IInfoItems iInfoItems in iInfoItemss)
            {
                // A non-blank header gets its own row in column 0, shown as "--- Header ---",
                // ahead of that source's entries.
                if (!string.IsNullOrWhiteSpace(iInfoItems.Header))
                {
                    gItems.RowDefinitions.Add(new RowDefinition());

                    Label label = new Label()
                    {
                        Content = "--- " + iInfoItems.Header + " ---",
                        FontWeight = FontWeights.DemiBold,
                        Margin = new Thickness(0),
                        HorizontalAlignment = iInfoItems.ShowType.HasFlag(EnumShowType.Center) ? System.Windows.HorizontalAlignment.Center : System.Windows.HorizontalAlignment.Left,
                        Style = (Style)Resources["StyleControlsLabelText"]
                    };
                    gItems.Children.Add(label);
                    Grid.SetRow(label, row);
                    Grid.SetColumn(label, 0);
                    row++;
                }

                first = true;
                key = string.Empty;
                value = string.Empty;
                EnumItemState item;
                // Entries are pulled until NoMore is returned, and any state other than Valid is
                // skipped without using a row.
                while ((item = iInfoItems.NextInfoItem(ref key, ref value,first)) != EnumItemState.NoMore)
                {
                    first = false;
                    if (item == EnumItemState.Valid)
                    {
                        // A row is added for every Valid entry even when its label turns out blank
                        // and is left out, so row and RowDefinitions stay in step.
                        gItems.RowDefinitions.Add(new RowDefinition());

                        Label label = new Label()
                        {
                            Margin = new Thickness(0),
                            HorizontalAlignment = iInfoItems.ShowType.HasFlag(EnumShowType.Center) ? System.Windows.HorizontalAlignment.Center : System.Windows.HorizontalAlignment.Left,
                            Style = (Style)Resources["StyleControlsLabelText"]
                        };

                        // Lines mode joins key and value into one text. The separator is chosen by
                        // Equivalent first, then Colon, then a plain space. For key "Speed", value
                        // "5" and Colon, this gives "Speed: 5". A blank key leaves just the value.
                        if (iInfoItems.ShowType.HasFlag(EnumShowType.Lines))
                        {
                            if (!string.IsNullOrWhiteSpace(key)) label.Content = iInfoItems.ShowType.HasFlag(EnumShowType.NoKey) ? string.Empty : key;

                            if (!string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value))
                            {
                                if (iInfoItems.ShowType.HasFlag(EnumShowType.Equivalent))
                                    label.Content += " = ";
                                else
                                if (iInfoItems.ShowType.HasFlag(EnumShowType.Colon))
                                    label.Content += ": ";
                                else
                                    label.Content += " ";
                            }
                            label.Content += value;
                        }

                        // Tablet mode replaces whatever Lines built: column 0 gets only the key,
                        // and the value gets its own label in column 1.
                        if (iInfoItems.ShowType.HasFlag(EnumShowType.Tablet))
                            label.Content = key;

                        // A blank text adds no label, but the row still advances below, leaving an
                        // empty row.
                        if (!string.IsNullOrWhiteSpace((string)label.Content))
                        {
                            gItems.Children.Add(label);
                            Grid.SetRow(label, row);
                            Grid.SetColumn(label, 0);
                        }

                        if (iInfoItems.ShowType.HasFlag(EnumShowType.Tablet))
                        {
                            Label label1 = new Label() { Margin = new Thickness(0), Content = value,
                                HorizontalAlignment = iInfoItems.ShowType.HasFlag(EnumShowType.Center) ? System.Windows.HorizontalAlignment.Center : System.Windows.HorizontalAlignment.Left,
                                Style = (Style)Resources["StyleControlsLabelText"]
                            };
                            gItems.Children.Add(label1);
                            Grid.SetRow(label1, row);
                            Grid.SetColumn(label1, 1);
                        }

                        row++;
                    }
                }

            }
        }

    }

}
