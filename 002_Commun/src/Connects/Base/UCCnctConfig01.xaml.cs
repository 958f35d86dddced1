/*
 * Tab page that edits a connection settings object's send interval, receive interval and receive
 * type. ClassesToDlg must run first: it keeps the Items of the settings wrapper at index 0 of the
 * list. SetValues then fills the controls from that object, and GetValues writes the control
 * values back into the same object.
 */
using System;
using System.Runtime.Remoting;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using EvtaDor.DialogsSimple;
using Commun.Setup;

namespace Commun.Connects.Base
{
    public partial class UCCnctConfig01 : UserControl, ITabControlItemInfoUserControl
    {
        SetupConnectionParams setup = null;

        public UCCnctConfig01()
        {
            InitializeComponent();

        }

        public void ClassesToDlg(List<object> objs)
        {
            try
            {
                // If the lookup throws, setup becomes null, and SetValues or GetValues would then
                // fail when they access it.
                setup = EvtaDor.Others.ClassUtils01.GetClassFromList<EvtaDor.Setup.SetupWrapper<SetupConnectionParams>>(objs, 0).Items;
            }
            catch
            { setup = null; }
        }

        public void SetValues()
        {
            nudPaketsSendInterval.ValueInt = setup.paketsSendInterval;
            nudPaketsRecvInterval.ValueInt = setup.paketsRecvInterval;
            EvtaDor.Enum.Enum02<Global.ConstsCommun.EnumReceiveType>.ToComboBox(RecvType, setup.paketRecvType, null, false);
        }

        public void GetValues()
        {
            setup.paketsSendInterval = nudPaketsSendInterval.ValueInt;
            setup.paketsRecvInterval = nudPaketsRecvInterval.ValueInt;
            setup.paketRecvType = EvtaDor.Enum.Enum02<Global.ConstsCommun.EnumReceiveType>.FromComboBox(RecvType);
        }
    }
}
