/*
 * Declares two interfaces with no implementation here: one for a tab-page control that exchanges
 * values with a list of objects, and one for a progress display with item counting, start, stop
 * and a stop flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EvtaDor.Infos;

namespace EvtaDor.DialogsSimple
{
    public interface ITabControlItemInfoUserControl
    {
        void ClassesToDlg(List<object> objs);

        void SetValues();
        void GetValues();
    }
    public interface IUseProgressActivity
    {
        void Items(UInt32 items);
        void Start();
        void Stop();
        bool ItemActual(UInt32 item);
        bool StopSignal { get; }
        void Hide();
        void Close();

    }
}
