namespace EvtaDor.Delegates
{
  /// <summary>
  /// Delegates shared by the library, named by what they take and give.
  /// </summary>
  public class DelegatesUniversal
  {
    public delegate void DelegateUniversalVoidToVoid();
    public delegate void DelegateUniversalVoidToBool(bool value);
    public delegate string DelegateUniversalStringToString(string str);
    public delegate void DelegateUniversalBytesToVoid(byte[] bytes);
    public delegate void DelegateUniversalStringToVoid(string str);
    public delegate void DelegateUniversalObjectObjectToVoid(object data, object tag);
    public delegate void DelegateUniversalGenerToVoid<T>(T t);
    public delegate TOut DelegateUniversalGenerToGener<TOut, TIn>(TIn tIn);
  }
}
