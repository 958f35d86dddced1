/*
 * Two-way lookup between display strings and values of T, used to fill WinForms combo boxes and to
 * turn a chosen string back into its value. Items keep their order, and each lookup returns the
 * first match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvtaDor.Collections
{
    public class StringToT<T>               // convert string <=> T
    {
        public class OneValue
        {
            public string str = string.Empty;       // text in dialog and text in file of XML
            public T t = default(T);              // value in variable in program (Enum, int, string)

            public OneValue (string str, T t) 
            {
                this.str = str;
                this.t = t;
            }
        };

        List<OneValue> items = new List<OneValue>();

        // ******************************************

        public StringToT ()
        {
        }

        /// <summary>
        /// Expects two columns per row, text then value. The row count is the element count halved,
        /// so a 3x2 array gives three items.
        /// </summary>
        public StringToT (object[,] neco)
        {
            for (int i=0; i<neco.Length/2; i++) {
                items.Add (new OneValue ((string)neco[i, 0], (T)neco[i, 1]));
            }
        }

        public StringToT(OneValue[] oneItems)
        {
            SetItems(oneItems);
        }

        public void SetItems(OneValue[] oneItems)
        {
            items.Clear();
            items.AddRange(oneItems);
        }

        public void ToComboBox (System.Windows.Forms.ComboBox comboBox)
        {
            foreach (OneValue enumType in items) {
                comboBox.Items.Add (enumType.str);
            }
        }

            // the same, but _first_ value is nonempty and _selected_
        public void ToComboBox(System.Windows.Forms.ComboBox comboBox, T t)
        {
            // Appends every string without clearing existing items, then shows the text of the
            // first item whose value equals t; with no match the text stays empty.
            comboBox.Text = string.Empty;
            foreach (OneValue enumType in items) {
                comboBox.Items.Add(enumType.str);

                if (enumType.t.Equals(t))
                    if (comboBox.Text == string.Empty) comboBox.Text = enumType.str;
            }
        }

            // Like ToComboBox. But the original data type has changed
        public void ToComboBox (DataGridViewComboBoxColumn comboBox)         
        {
            foreach (OneValue enumType in items) {
                comboBox.Items.Add (enumType.str);
            }
        }

        /// <summary>
        /// Exact, case-sensitive string match; default(T) when none matches.
        /// </summary>
        public T GetTByString (string str)
        {
            foreach (OneValue enumType in items) {
                if (str == enumType.str) 
                    return enumType.t;
            }
            return default(T);
        }

        /// <summary>
        /// Compares values by their ToString text, so distinct values with equal text match the
        /// first of them; empty string when none matches.
        /// </summary>
        public string GetStringByT(T t)
        {
            foreach (OneValue enumType in items) {
                if (t.ToString() == enumType.t.ToString())
                    return enumType.str;
            }
            return string.Empty;
        }

        public string[] GetAllStrings()
        {
            List<string> texts = new List<string>();
            foreach (OneValue enumType in items) {
                texts.Add(enumType.str);
            }
            return texts.ToArray();
        }

    }   // of class StringToT

}
