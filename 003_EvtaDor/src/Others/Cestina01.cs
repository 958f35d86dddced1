/*
 * Strips diacritics by decomposing the text into base letters plus combining marks (Unicode form
 * D), dropping the non-spacing marks and recomposing the rest; for example "čšé" becomes "cse". A
 * null Text throws.
 */
using System.Globalization;
using System.Text;

namespace EvtaDor.Others
{
  public class Cestina01
  {
    public static string RemoveDiacritism(string Text)
    {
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
