/*
 * A string-to-value map whose items also carry EnumGroups flags, so a combo box can be filled with
 * only the items of chosen groups. ActualString holds the current text, and ActualT turns it back
 * into its value.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvtaDor.Collections
{
    public class StringToTWithGroups<T>
    {
        public class OneValue
        {
            public string str = string.Empty;
            public T t = default(T);
            public EnumGroups groups = EnumGroups.All;        // defaultní hodnota
            public OneValue(string str, T t)
            {
                this.str = str;
                this.t = t;
                this.groups = EnumGroups.All;
            }

            public OneValue(string str, T t, EnumGroups groups)
            {
                this.str = str;
                this.t = t;
                this.groups = groups;
            }
        };

        List<OneValue> items = new List<OneValue>();
        string actual = string.Empty;


        public StringToTWithGroups ()
        {
        }

        /// <summary>
        /// Expects three columns per row: text, value, EnumGroups. The row count is the element
        /// count divided by three.
        /// </summary>
        public StringToTWithGroups (object[,] neco)
        {
            for (int i = 0; i < neco.Length / 3; i++) {
                items.Add (new OneValue ((string)neco[i, 0], (T)neco[i, 1], (EnumGroups)neco[i, 2]));    // tři položky musí být!!!
            }
        }

        public void SetItems (OneValue[] oneItems)
        {
            items.Clear ();
            items.AddRange (oneItems);
        }

        public string ActualString
        {
            get { return actual; }
            set { actual = value; }
        }
        public T ActualT
        {
            // Returns the first item whose text equals ActualString, or default(T) when none does.
            get {
                foreach (OneValue enumType in items) {
                    if (enumType.str == actual)
                        return enumType.t;
                }
                return default(T);
            }
        }

        public void ToComboBox (System.Windows.Forms.ComboBox comboBox)
        {
            // Appends without clearing, then selects the first entry when the list is not empty.
            foreach (OneValue enumType in items) {
                comboBox.Items.Add (enumType.str);
            }
            if (comboBox.Items.Count>0) {
                comboBox.SelectedIndex = 0;
            }
        }

            // All group are copied and test is maked during getting them
        public void ToComboBox (System.Windows.Forms.ComboBox comboBox, EnumGroups groups)
        {
            // Clears the list, then adds each item sharing at least one flag with groups, so an
            // item in two groups shows when either group is asked for.
            comboBox.Items.Clear ();
            foreach (OneValue enumType in items) {
                if ((enumType.groups & groups) != 0) {
                    comboBox.Items.Add (enumType.str);
                }
            }
            if (comboBox.Items.Count>0) {
                comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Exact string match; default(T) when none matches.
        /// </summary>
        public T GetTByString (string str)
        {
            foreach (OneValue enumType in items) {
                if (str == enumType.str)
                    return enumType.t;
            }
            return default(T);
        }

        public string GetStringByT (T t)
        {
            foreach (OneValue enumType in items) {
                // Values match by their ToString text; empty string when no item matches.
                if (t.ToString() == enumType.t.ToString())
                    return enumType.str;
            }
            return string.Empty;
        }
    }   // of public class StringToTWithGroups<T>

}
