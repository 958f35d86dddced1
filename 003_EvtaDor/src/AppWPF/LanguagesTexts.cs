using EvtaDor.Collections;

namespace EvtaDor.AppWPF
{
    /// <summary>
    /// The application's language texts, read by CollectionLanguagesTexts.GetText.
    /// </summary>
    public class LanguagesTexts
    {
        /// <summary>
        /// What GetText gives for a key that has no text: the key, the key in brackets, or "---".
        /// </summary>
        public enum EnumGetTextPrms { Original, KeyInBrackes, NNN }

        public static CollectionLanguagesTexts texts = new CollectionLanguagesTexts();
    }
}
