/*
 * Measures an event rate: Count is called once per event, and every CountNax calls it recomputes
 * Speed as those calls divided by the seconds elapsed, optionally averaging recent results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace EvtaDor.Others
{
  public class SpeedMeter
  {

    private int countMax = 50;
    public int CountNax { get { return countMax; } set { countMax = value; } }
    
    private int countActual = 0;
    public int CountActual { get { return countActual; } }
    
    public int EverageValues { get; set; } = 0;
    private DateTime dateTimeLast = DateTime.Now;
    public float Speed { get; private set; }
    public float SpeedEverage { get; private set; }
    private List<float> everages = new List<float>();

    /// <summary>
    /// Returns true on measuring calls; the first call measures from construction. Example: 50
    /// calls in 2.5 s give Speed 20. The average list holds up to EverageValues + 1 speeds, since
    /// trimming happens before the add.
    /// </summary>
    public bool Count()
    {
      if (--countActual > 0)
      {
        return false;
      }
      countActual = countMax;
      GetActualSpeed();//priprava pro everage
      if (EverageValues > 0)
      {
        while (everages.Count > EverageValues)
          everages.RemoveAt(0);
        everages.Add(Speed);
        SpeedEverage = everages.Sum() / everages.Count;
      }
      return true;
    }

    public float GetActualSpeed()
    {
      TimeSpan dateTimeDif = DateTime.Now - dateTimeLast;
      dateTimeLast = DateTime.Now;
      return Speed = (float)(countMax / (dateTimeDif.TotalSeconds));
    }
  }
}
