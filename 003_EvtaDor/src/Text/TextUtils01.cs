/*
 * Two static string helpers: title-casing space-separated words and removing accents from letters.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace EvtaDor.Text
{
    public class TextUtils01
    {
        // Title Casing
        public static string PrvniPismenaVelka(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return text;
            }

            // Words are walked from last to first and each is prepended, so order is kept while
            // empty pieces are dropped: "  ab   cd " becomes "Ab Cd".
            var slova = text.Split(' ').ToList();
            var i = slova.Count - 1;
            var builder = new StringBuilder();

            while (i >= 0)
            {
                if (string.IsNullOrWhiteSpace(slova[i]))
                {
                    slova.RemoveAt(i);
                }
                else
                {
                    // Lowercases the word, then uppercases each letter at a word start or right
                    // after a leading mc or mac, except an s after an apostrophe: "mcdonald's"
                    // becomes "McDonald's".
                    slova[i] = System.Text.RegularExpressions.Regex.Replace(
                        slova[i].ToLower(),
                        @"(?<=\b(?:mc|mac)?)[a-zA-Z](?<!'s\b)",
                        m => m.Value.ToUpper());

                    if (builder.Length > 0)
                    {
                        builder.Insert(0, " ");
                    }

                    builder.Insert(0, slova[i]);
                }

                --i;
            }

            return builder.ToString();
        }

        // Remove diacentrism
        public static string RemoveDiacritism(string Text)
        {
            // FormD splits letters from their combining marks, the marks are dropped and FormC
            // recomposes the rest, so "č" becomes "c".
            string normalizedString = Text.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(normalizedString[i]) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(normalizedString[i]);
            }
            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

    }
}
