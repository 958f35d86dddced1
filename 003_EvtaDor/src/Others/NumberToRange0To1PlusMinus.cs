/*
 * Maps an integer reading onto -1..1 around a Zero point: readings on the First side of Zero scale
 * linearly to 0..1 at First, readings on the other side scale to 0..-1 at Second, and anything
 * beyond is clamped.
 */
using System;
using System.Xml.Serialization;

namespace EvtaDor.Others
{
  public class NumberToRange0To1PlusMinus
  {
    int zero = 0;
    int first = 0;
    int second = 0;
    [XmlAttribute("Zezo")]
    public int Zero
    {
      get { return zero; } set { zero = value; }
    }
    [XmlAttribute("First")]
    public int First
    {
      get { return first; } set { first = value; }
    }
    [XmlAttribute("Second")]
    public int Second
    {
      get { return second; } set { second = value; }
    }

    /// <summary>
    /// Example with Zero 100, First 200, Second 0: 150 gives 0.5, 250 gives 1, 50 gives -0.5 and
    /// -20 gives -1. A reading equal to Zero takes the second branch and returns 0.
    /// </summary>
    public float GetValue(int valueIn)
    {
      float zeroAdapted = valueIn - zero;
      float firstAdapted = first - zero;
      float secondAdapted = second - zero;
      if (System.Math.Sign(zeroAdapted) == System.Math.Sign(firstAdapted))
      {
        if (System.Math.Abs(zeroAdapted) < System.Math.Abs(firstAdapted))
        {
          float ret = zeroAdapted / firstAdapted;
          if (ret > 1.0f) ret = 1.0f;
          return ret;
        }
        else
        {
          return 1.0f;
        }
      }
      else
      {
        if (System.Math.Abs(zeroAdapted) < System.Math.Abs(secondAdapted))
        {
          float ret = zeroAdapted / secondAdapted;
          if (ret > 1.0f) ret = 1.0f;
          return (-ret);
        }
        else
        {
          return -1.0f;
        }// if (Math.Abs(zeroAdapted) < Math.Abs(secondAdapted))
      }// if (Math.Sign(zeroAdapted) == Math.Sign(firstAdapted))
    }//GetValue
  }//public class NumberToRangeMinus1To1

}
