using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using EvtaDor.Constants;
using EvtaDor.Security;
using System.Windows.Ink;

namespace EvtaDor.SocketsV02
{
    #region enum Region

    /// <summary>
    /// The transfer mode of a socket; it decides which receive callback is raised, so both ends
    /// must use the same mode.
    /// </summary>
    public enum EnumDataMode
    {
        /// <summary>
        /// Prenaset bytes - nepreklada se
        /// </summary>
        Binary,
        /// <summary>
        /// Kontrolne po skupinach a prenos preklada se
        /// </summary>
        BinaryField,
        /// <summary>
        /// Prenaset po jednotlivych charech
        /// </summary>
        Char,
        /// <summary>
        /// Prenaset pr jednotlivych retezcich
        /// </summary>
        String,
        /// <summary>
        /// Preneset třídu object, třída musí být v tomto modulu deklarovaná
        /// </summary>
        Object,
    }


    #endregion enum

}
