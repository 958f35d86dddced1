/*
 * Spin box that keeps a number between Min and Max, steps it by Step with minus and plus buttons,
 * and shows it in tbValue. ValueType chooses whether the number is exposed as ValueInt or
 * ValueDouble. Both feed the shared double field value, which ValueCheck clamps, writes back to
 * the current mode's property, and shows. That write-back re-enters the property callback, and the
 * loop ends once the clamped value equals the stored one, because WPF raises no callback for an
 * unchanged value. The buttons raise ValueChange after the value settles.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.GUIControls
{
    public partial class NumericUpDown : UserControl
    {
        public enum EnumValueType { Int, Double }
        /// <summary>
        /// Handlers get the control as sender; the buttons pass null for the event arguments.
        /// </summary>
        public delegate void DelegateValueChange(object sender,PropertyChangedEventArgs e);
   
        /// <summary>
        /// Changing the mode only redraws the text. The number is neither re-clamped nor copied to
        /// the other mode's property.
        /// </summary>
        public static readonly DependencyProperty PropertyValueType = DependencyProperty.Register("ValueType", typeof(EnumValueType), typeof(NumericUpDown), new PropertyMetadata(EnumValueType.Int, (sender, args) =>
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            ctrl.ValueType = (EnumValueType)args.NewValue;
            ctrl.ValueToShow();
        }));
        public static readonly DependencyProperty PropertyMin = DependencyProperty.Register("Min", typeof(double), typeof(NumericUpDown), new PropertyMetadata(0.0, (sender, args) =>
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            ctrl.Min = (double)args.NewValue;
            ctrl.ValueCheck();
        }));
        public static readonly DependencyProperty PropertyMax = DependencyProperty.Register("Max", typeof(double), typeof(NumericUpDown), new PropertyMetadata(100.0, (sender, args) =>
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            ctrl.Max = (double)args.NewValue;
            ctrl.ValueCheck();
        }));
        /// <summary>
        /// DecimalPlaces feeds both Math.Round and the "F" format string; Math.Round accepts only 0
        /// to 15 digits.
        /// </summary>
        public static readonly DependencyProperty PropertyDecimalPlaces = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericUpDown), new PropertyMetadata(0, (sender, args) =>
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            ctrl.DecimalPlaces = (int)args.NewValue;
            ctrl.ValueCheck();
        }));
        public static readonly DependencyProperty PropertyStep = DependencyProperty.Register("Step", typeof(double), typeof(NumericUpDown), new PropertyMetadata(1.0, (sender, args) =>
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            ctrl.Step = (double)args.NewValue;
            ctrl.ValueCheck();
        }));
        /// <summary>
        /// The int.MaxValue default does not survive construction, because the constructor's
        /// ValueCheck writes 0 here. An assigned 250 with Max 100 is copied into value, clamped,
        /// and written back, so the getter then returns 100.
        /// </summary>
        public static readonly DependencyProperty PropertyValueInt = DependencyProperty.Register("ValueInt", typeof(int), typeof(NumericUpDown), new PropertyMetadata(int.MaxValue, (sender, args) =>
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            ctrl.value = (int)args.NewValue;
            ctrl.ValueCheck();
        }));
        /// <summary>
        /// A NaN assigned here passes both range checks in ValueCheck unchanged, since every
        /// comparison with NaN is false.
        /// </summary>
        public static readonly DependencyProperty PropertyValueDouble = DependencyProperty.Register("ValueDouble", typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.NaN, (sender, args) =>
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            ctrl.value = (double)args.NewValue;
            ctrl.ValueCheck();
        }));

        /// <summary>
        /// The working value, held as a double for both modes. Writing ValueInt or ValueDouble
        /// copies into it, and clamping writes the result back to the property of the mode.
        /// </summary>
        private double value = 0;

        public event DelegateValueChange ValueChange = null;

        /// <summary>
        /// ValueCheck runs once Min and Max are set, so the mode property and the text box are
        /// filled before first display.
        /// </summary>
        public NumericUpDown()
        {
            InitializeComponent();
            Min = 0;
            Max = 100;
            ValueCheck();
        }

        public EnumValueType ValueType
        {
            get { return (EnumValueType)GetValue(PropertyValueType); }
            set { SetValue(PropertyValueType, value); }
        }

        public double Min
        {
            get { return (double)GetValue(PropertyMin); }
            set { SetValue(PropertyMin, value); }
        }

        public double Max
        {
            get { return (double)GetValue(PropertyMax); }
            set { SetValue(PropertyMax, value); }
        }

        public int DecimalPlaces
        {
            get { return (int)GetValue(PropertyDecimalPlaces); }
            set { SetValue(PropertyDecimalPlaces, value);}
        }

        public double Step
        {
            get { return (double)GetValue(PropertyStep); }
            set { SetValue(PropertyStep, value); }
        }

        public int ValueInt
        {
            get { return (int)GetValue(PropertyValueInt); }
            set { SetValue(PropertyValueInt, value); }
        }

        public double ValueDouble
        {
            get { return (double)GetValue(PropertyValueDouble); }
            set { SetValue(PropertyValueDouble, value); }
        }

        /// <summary>
        /// Acts only while value is above Min. Int mode truncates the step first, so Step 2.5
        /// subtracts 2. Double mode rounds to DecimalPlaces, so 0.3 minus 0.1 with one place gives
        /// 0.2 rather than 0.19999999999999998. An overshoot such as 1 - 5 with Min 0 is clamped
        /// back to 0 before ValueChange is raised.
        /// </summary>
        private void ButtonMinusOnClick(object sender, RoutedEventArgs e)
        {
            if (value > Min)
            {
                switch (ValueType)
                {
                    case EnumValueType.Int:
                        value -= (int)Step;
                        ValueInt = (int)value;
                        break;
                    case EnumValueType.Double:
                        value -= Step;
                        value = System.Math.Round(value, DecimalPlaces);
                        ValueDouble = value;
                        break;
                }
                ValueCheck();
                if (ValueChange != null) ValueChange(this, null);
            }
        }
        /// <summary>
        /// Mirror of the minus button: acts only below Max, and 98 + 5 with Max 100 ends at 100
        /// after clamping.
        /// </summary>
        private void ButtonPlusOnClick(object sender, RoutedEventArgs e)
        {
            if (value < Max)
            {

                switch (ValueType)
                {
                    case EnumValueType.Int:
                        value += (int)Step;
                        ValueInt = (int)value;
                        break;
                    case EnumValueType.Double:
                        value += Step;
                        value = System.Math.Round(value, DecimalPlaces);
                        ValueDouble = value;
                        break;
                }
                ValueCheck();
                if (ValueChange != null) ValueChange(this, null);
            }
        }

        /// <summary>
        /// Min is checked before Max, so if Min exceeds Max the result is Max. Writing the mode
        /// property re-enters here through its callback, and that nested call finds the value in
        /// range and stops.
        /// </summary>
        private void ValueCheck()
        {
            if (value < Min)           
                value = Min;          
            if (value > Max)        
                value = Max;         
            if (ValueType == EnumValueType.Int)
                ValueInt = (int)value;
            else
                ValueDouble = value;
             ValueToShow();
        }

        /// <summary>
        /// Int mode shows the value truncated toward zero. Double mode uses fixed-point with
        /// DecimalPlaces digits, so 2.5 with two places shows "2.50".
        /// </summary>
        private void ValueToShow()
        {
            if (ValueType == EnumValueType.Int)          
                tbValue.Text = ((int)value).ToString();           
            else
            {                 
                tbValue.Text = value.ToString("F" + DecimalPlaces.ToString());
            }
        }

    }

}
