/*
 * Parses one language's text file into a key-to-text dictionary and copies those texts into WPF
 * controls. FromString walks the lines in order. It keeps an open key and its growing text until a
 * later key or comment line stores it, and lines with a caller-given prefix go to a callback.
 * ToControl reads through the indexer to fill a control by its Tag or Name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Security;
using System.Windows.Controls;
using System.Text;
using EvtaDor.Delegates;

namespace EvtaDor.Collections
{
    public class CollectionKeyText          // class with one language
    {
        const string lineStartComment = "!";
        const string lineStartKeyValue = "$";

        /// <summary>
        /// A later entry with the same key overwrites an earlier one.
        /// </summary>
        Dictionary<string, string> keyToText = new Dictionary<string, string>();

        public bool FromString (string textIn, string lineStartExtra = null,
            DelegatesUniversal.DelegateUniversalGenerToGener<KeyAndValue<string, string>, string> extraLine = null)
        {
            // False only for null or empty input; rows that fail to parse are reported, but the
            // result is still true.
            if (string.IsNullOrEmpty (textIn)) {
                return false;
            }

            string[] lines = textIn.Split(new char[] { '\n' });
            int cntOfLine = 0;
            int keyStart = 0;
            string currentKey = string.Empty;
            StringBuilder sbText = new StringBuilder ();

            foreach (string line in lines) {
                cntOfLine++;

                // The callback gets the whole line, and a non-null result is stored under the key
                // it returns.
                if (!string.IsNullOrWhiteSpace(lineStartExtra) && line.StartsWith (lineStartExtra) && extraLine != null) {
                    KeyAndValue<string, string> res = extraLine (line);
                    if (res != null) {
                        keyToText[res.Key] = res.Value;
                    }
                    currentKey = string.Empty;
                    sbText.Clear ();
                }
                else {

                    // A comment or key line closes the open entry and stores its text; text
                    // gathered while no key was open is dropped here.
                    if (line.StartsWith(lineStartComment) || line.StartsWith(lineStartKeyValue)) {
                        if (currentKey != string.Empty) {
                            keyToText[currentKey] = sbText.ToString ();
                            currentKey = string.Empty;
                        }
                        sbText.Clear();
                    }
                    if (line.StartsWith(lineStartComment)) {
                        continue;
                    }

                    try {
                        if (line.StartsWith(lineStartKeyValue)) {
                            keyStart = line.IndexOf (' ');
                            // '$title Hello' gives key 'title' and text 'Hello'. With no space,
                            // IndexOf returns -1, Substring throws and the row is shown in a
                            // message box.
                            currentKey = line.Substring (1, keyStart - 1);
                            sbText.Append (line.Substring (keyStart + 1, line.Length - (keyStart + 1)).TrimEnd (new char[] { '\r' }));
                        }
                        else if (line.StartsWith ("|")) {
                            // '|' starts a new line within the text, while other lines join with
                            // no separator, so '$a x', '|y', 'z' stores x, a newline, then yz.
                            sbText.Append ("\n").Append (line.Substring (1).TrimEnd (new char[] { '\r' }));
                        }
                        else {
                            sbText.Append (line.TrimEnd (new char[] { '\r' }));
                        }
                    }
                    catch {
                        MessageBox.Show (string.Format ("Row: {0}\n\n{1}", cntOfLine, line), "!!! Error in input text file !!!", MessageBoxButton.OK);
                    }
                }
            }
            // Stores the last entry, which no later key or comment line closed.
            if (currentKey != string.Empty) {
                keyToText[currentKey] = sbText.ToString ();
                currentKey = string.Empty;
                sbText.Clear ();
            }

            return true;
        }

        /// <summary>
        /// Gives null instead of an exception for a missing or null key.
        /// </summary>
        public string this[string key]
        {
            get {
                try {
                    return keyToText[key];
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Tries prefix plus Tag, then prefix plus Name when that gives no text. A null prefix adds
        /// nothing, and a non-string Tag counts as no text.
        /// </summary>
        public bool ToControl (FrameworkElement control, string identPrefix)
        {
            string text = null;

            try {
                if (string.IsNullOrWhiteSpace (identPrefix)) {
                    text = this[identPrefix + (string)control.Tag];
                }
                else {
                    text = this[identPrefix + (string)control.Tag];
                }
            }
            catch {
                text = null;
            }

            if (string.IsNullOrWhiteSpace (text)) {
                try {
                    if (string.IsNullOrWhiteSpace (identPrefix)) {
                        text = this[identPrefix + control.Name];
                    }
                    else {
                        text = this[identPrefix + control.Name];
                    }
                }
                catch {
                    text = null;
                }
            }

            // TabItem and GroupBox derive from ContentControl, so they are tested first to put the
            // text in their Header. Null text is still assigned, and other control types return
            // false.
            if (control is TabItem) {
                ((TabItem)control).Header = text;
                return true;
            }
            else if (control is GroupBox) {
                ((GroupBox)control).Header = text;
                return true;
            }
            else if (control is ContentControl) {
                ((ContentControl)control).Content = text;
                return true;
            }
            else if (control is TextBlock) {
                ((TextBlock)control).Text = text;
                return true;
            }

            return false;
        }

    } // of class CollectionKeyText
}
