namespace EvtaDor.Others
{
  // deleni cisla - pouziti: co N-tou akci je tuto true
  // class DivisorInt slouzi pro snizovani cetnosti vypoctu / vykresleni a podobne
  public class DivisorInt
  {
    public int number = 0;

    private int numberTemp = 0;
    /// <summary>
    /// Each read counts down. It returns true on the first read and then once every 'number' reads.
    /// With number = 3 the results are true, false, false, true. A number of 0 or less makes every
    /// read return true.
    /// </summary>
    public bool IsReady
    {
      get
      {
        if (--numberTemp <= 0)
        {
          numberTemp = number;
          return true;
        }
        return false;
      }
    }

  }//public class DivisorInt
}
