/*
 * Smooths a stream of numbers with a running plain or linearly weighted mean over the last Items
 * values, or passes them through unchanged for None. NextValue and the Value setter both push into
 * the same bounded history, while the Value getter reads the mean without adding. Each access to
 * the history holds a lock on the instance.
 */
using System.Linq;
using System.Collections.Generic;
using EvtaDor.Controls;

namespace EvtaDor.Math
{
  public class Everage
  {
    public enum EnumEverageType
    { 
      [Description( Name = "Žádné průměrování")]  
      None = 0, 
      [Description(Name = "Běžný průměr")]
      Simple = 1, 
      [Description(Name = "Váhový průmer")]
      Weighted = 2
    }

    private EnumEverageType type = EnumEverageType.None;
    /// <summary>Provadeny prumer</summary>
    public EnumEverageType Type { get { return type; } set { type = value; } }
    /// <summary>Vychozi hodnote kdyz neni nactena nejaka hodnota v pameti, defeautne=zencoje</summary>
    public double ValueDefault { get;   set; }
    /// <summary>
    /// Last value set through Value while Type is None; NaN means nothing has been set yet, so
    /// ValueDefault is returned.
    /// </summary>
    private double valueNone = double.NaN;

    private int items = 0;
    private List<double> values = new List<double>();

    public Everage(EnumEverageType everageType) : this(everageType, 10) { }

    public Everage(EnumEverageType everageType, int items)
    {
      lock (this)
      {
        type = everageType;
        Items = items;
      }
    }

    /// <summary>
    /// Setting Items drops the whole history, so the next mean starts from one value.
    /// </summary>
    public int Items
    {
      get
      {
        lock (this) { return items; }
      }
      set
      {
        lock (this)
        {
          items = value;
          values.Clear();
        }
      }
    }

    /// <summary>
    /// Adds newValue and returns the current mean. NaN is not stored; if the history is then empty
    /// the result is 0. In the weighted case the newest value weighs most: history 2, 4, 6 gives
    /// (2·1 + 4·2 + 6·3) / (1 + 2 + 3) = 28/6 ≈ 4.67, while Simple gives 4.
    /// </summary>
    public double NextValue(double newValue)
    {
      if (type == EnumEverageType.None)
      {
        return newValue;
      }
      lock (this)
      {
        // Trimming to items - 1 before the Add keeps at most 'items' values. If items is 0 or
        // less, the loop empties the list and the new value is kept, so one value always remains.
        while (values.Count > 0 && values.Count >= items)
        {
          values.RemoveAt(0);
        }
        if (!double.IsNaN(newValue))
        {
          values.Add(newValue);
        }

        switch (type)
        {
          case EnumEverageType.Simple:
            if (values.Count == 0)
            {
              return 0;
            }
            return values.Average();
          case EnumEverageType.Weighted:
            if (values.Count == 0)
            {
              return 0;
            }
            double up = 0;
            double dn = 0;
            double weight = 1;
            foreach (double dv in values)
            {
              up += dv * weight;
              dn += weight;
              weight += 1;
            }
            return up / dn;
        }
      }
      return 0;
    }

    // lepsi jen precist- nepridava hodnotu... rusil XML config pri nacitani
    public double Value
    {
      get
      {
        lock (this)
        {
          if (type == EnumEverageType.None)
          {
            return (!double.IsNaN(valueNone)) ? valueNone : ValueDefault;
          }
          else
          {
            return (values.Count > 0) ? GetEverage() : ValueDefault;
          }
        }
      }
      // zde prida hodnotu .... nutno opravit v XML config
      set
      {
        lock (this)
        {
          // Unlike NextValue, this path stores NaN too, and with None it only remembers the value.
          if (type == EnumEverageType.None)
          {
            valueNone = value;
          }
          else
          {
            while (values.Count > 0 && values.Count >= items)
            {
              values.RemoveAt(0);
            }
            values.Add(value);
          }
        }
      }
    }
    /// <summary>
    /// Same formulas as in NextValue; its only caller runs it with a non-empty history, so the
    /// weighted division never divides by zero.
    /// </summary>
    private double GetEverage()
    {
      switch (type)
      {
        case EnumEverageType.Simple:
          return values.Average();
        case EnumEverageType.Weighted:
          double up = 0;
          double dn = 0;
          double weight = 1;
          foreach (double dv in values)
          {
            up += dv * weight;
            dn += weight;
            weight += 1;
          }
          return up / dn;
      }
      return ValueDefault;
    }
  }
}
