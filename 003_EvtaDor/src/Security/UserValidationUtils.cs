namespace EvtaDor.Security
{
    using System.Windows.Controls;
    using System.Windows;
    using EvtaDor.Controls;
    using EvtaDor.Infos;
    /// <summary>
    /// 
    /// </summary>
    public class UserValidationUtils
    {
    }
}
