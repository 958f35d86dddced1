/*
 * Keeps one parsed text collection per language identifier and looks texts up by identifier and
 * key, with fallbacks when a text is missing. Add must run for a language before lookups or
 * ToControl find anything under it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Security;
using System.Windows.Controls;
using EvtaDor.Delegates;
using EvtaDor.AppWPF;

namespace EvtaDor.Collections
{
    public class CollectionLanguagesTexts   // class with all texts for languages
    {
        Dictionary<string, CollectionKeyText> identToKeysTexts = new Dictionary<string, CollectionKeyText> ();

        public bool Add (string ident, string fileContent, string lineStartExtra = null,   // e.g. lanStartExtra="#"
            DelegatesUniversal.DelegateUniversalGenerToGener<KeyAndValue<string, string>, string> lineExtraProcess = null)
        {
            // An identifier already added is left unchanged and false is returned.
            if (identToKeysTexts.ContainsKey (ident)) {
                return false;
            }

            // The collection is registered before parsing, so it stays even when FromString
            // returns false for empty content.
            identToKeysTexts[ident] = new CollectionKeyText ();
            return identToKeysTexts[ident].FromString (fileContent, lineStartExtra, lineExtraProcess);
        }

        public string GetTextByIdentAndKey (string ident, string key)
        {
            // An unknown identifier or key gives null.
            try {
                return identToKeysTexts[ident][key];
            }
            catch {
                return null;
            }
        }

        public bool ToControl (System.Windows.FrameworkElement control, string ident, string prefix = null)
        {
            try {
                return identToKeysTexts[ident].ToControl (control, prefix);
            }
            catch {
                return false;
            }
        }

            // ziskani jednoho textu
        public string GetText (string textKey, string textIdent = null, string textPrefix = null, string defaultStr = null, 
            LanguagesTexts.EnumGetTextPrms getText = LanguagesTexts.EnumGetTextPrms.NNN)
        {
            string ret = null;
            // Reads through the static LanguagesTexts.texts, not this instance. A prefix is joined
            // with a dash, so prefix 'menu' and key 'open' look up 'menu-open'.
            if (string.IsNullOrWhiteSpace (textPrefix)) {
                ret = LanguagesTexts.texts.GetTextByIdentAndKey (textIdent, textKey);
            }
            else {
                ret = LanguagesTexts.texts.GetTextByIdentAndKey (textIdent, textPrefix + "-" + textKey);
            }

            // When nothing is found, a non-blank default wins. Otherwise getText picks the key
            // itself, '[(menu)open]' or '---', and any other value returns null.
            if (ret == null) {
                if (!string.IsNullOrWhiteSpace (defaultStr)) {
                    return defaultStr;
                }

                if (getText == LanguagesTexts.EnumGetTextPrms.Original) {
                    return textKey;
                }
                else if (getText == LanguagesTexts.EnumGetTextPrms.KeyInBrackes) {
                    return "[" + (string.IsNullOrWhiteSpace (textPrefix) ? "" : "(" + textPrefix + ")") + textKey + "]";
                }
                else if (getText == LanguagesTexts.EnumGetTextPrms.NNN) {
                    return "---";
                }
            }
            return ret;
        }

            // ziskani jednoho textu s prmetry
        public string GetText (string textKey, string textIdent = null, string textPrefix = null, string defaultStr = null,
            LanguagesTexts.EnumGetTextPrms getText = LanguagesTexts.EnumGetTextPrms.NNN, params string[] prms)
        {
            // Placeholders are numbered from 1, so '{1} of {2}' with 'a', 'b' gives 'a of b';
            // without parameters this is the plain lookup.
            if (prms == null || prms.Length == 0) return GetText (textKey, textIdent, textPrefix, defaultStr, getText);

            System.Text.StringBuilder sb = new System.Text.StringBuilder (GetText (textKey, textIdent, textPrefix, defaultStr, getText));
            for (int i = 0; i < prms.Length; i++) {
                sb.Replace ("{" + (i + 1).ToString () + "}", prms[i]);
            }
            return sb.ToString ();
        }
    }
}
