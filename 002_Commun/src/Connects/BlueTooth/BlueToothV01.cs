/*
 * Connects to a remote Bluetooth device as an RFCOMM client and keeps the open stream for reading
 * and writing. Start binds a client to the local primary radio address, connects to TargetAddress
 * on the service id chosen by GetChannelGUID and then takes the network stream. Stop releases the
 * stream and then the client. The two protected fields localClient and ns are the state that
 * subclasses use for I/O, and they can only be used after Start has returned true. BTDevice wraps
 * a discovered device so it can be shown in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using EvtaDor.Debug;

namespace Commun.Connects.BlueTooth
{
    public class BlueToothV01
    {
        public enum EnumChannelType
        {
            SerialPort,
            MyGUID,
        }
        /// <summary>
        /// Service id used when the setup selects MyGUID; the local endpoint and the connect call
        /// both use it, through GetChannelGUID.
        /// </summary>
        public static Guid btUuid = Guid.Parse("45516EEF-18D5-4EA7-8D25-2BD96667EC03");

        private const string devicePIN = "1234";



        #region Inteface - IConnect

        public bool ShowDebugInfo { get; set; }

        #endregion Inteface - IConnect




        protected BluetoothClient localClient = null;
        protected System.Net.Sockets.NetworkStream ns = null;




        /// <summary>
        /// Constructor.
        /// </summary>
        public BlueToothV01()
        {
        }


        /// <summary>
        /// False both before Start has created a client and after a failed connect has dropped it.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (localClient != null)
                {
                    return localClient.Connected;
                }
                else
                {
                    return false;
                }
            }
        }


        private bool PairThisDevice(BluetoothDeviceInfo device, string pin)
        {
            bool result = false;

            result = BluetoothSecurity.PairRequest(device.DeviceAddress, pin);

            if (result == true)
            {
            }
            else
            {
            }

            return result;
        }


        public string TargetAddress { get; set; }


        /// <summary>
        /// Returns true only when the client reached the connected state. If either creating the
        /// client or connecting fails, the error is shown in a message box and the method returns
        /// false with localClient left null.
        /// </summary>
        public bool Start()
        {
            BluetoothEndPoint localEndpoint = new BluetoothEndPoint(BlueToothVDiscoveryV01.LocalMacAddress(), GetChannelGUID());

            // Old references are dropped before a new attempt, so a failed Start leaves
            // IsConnected false.
            localClient = null;
            ns = null;

            try
            {
                localClient = new BluetoothClient(localEndpoint);
            }
            catch
            {
                DebugUtils01.MessageBox("Commun.Connects.BlueTooth", "BlueToothV01.Start", "localEndpoint - Err");
                return false;
            }

            BluetoothAddress SERVER_MAC_ADDRESS = BluetoothAddress.Parse(TargetAddress);
            try
            {
                localClient.Connect(SERVER_MAC_ADDRESS, GetChannelGUID());
            }
            catch (Exception ex)
            {
                DebugUtils01.MessageBox("Commun.Connects.BlueTooth", "BlueToothV01.Start", ex.ToString());

                localClient.Close();
                localClient.Dispose();
                localClient = null;

                return false;
            }

            if (localClient != null && localClient.Connected)
            {
                // The stream is taken only once connected; Send and Receive in the subclass write
                // and read through ns.
                ns = localClient.GetStream();
            }

            return localClient.Connected;

        }


        /// <summary>
        /// Flushes and closes the stream before the client that owns the connection. Both fields
        /// end null, so a second call does nothing.
        /// </summary>
        protected void Stop()
        {
            if (ns != null)
            {
                ns.Flush();
                ns.Close();
                ns.Dispose();
                ns = null;
            }
            if (localClient != null)
            {
                localClient.Close();
                localClient.Dispose();
                localClient = null;
            }
        }


        /// <summary>
        /// Reads the channel type from the Bluetooth setup, which is loaded from file on first
        /// access. SerialPort keeps the standard serial port service id, and MyGUID gives btUuid.
        /// </summary>
        public static Guid GetChannelGUID()
        {
            Guid channelGUID = BluetoothService.SerialPort;

            EnumChannelType channelType = Connects.BlueTooth.CommunBlueToothMain.SetupParamsItems.ChannelType;
            switch (channelType)
            {
                case EnumChannelType.SerialPort:
                    {
                        break;
                    }
                case EnumChannelType.MyGUID:
                    {
                        channelGUID = btUuid;
                        break;
                    }
            }

            return channelGUID;
        }
    }



    public class BTDevice
    {
        public BluetoothDeviceInfo bluetoothDeviceInfo = null;
        public string Name
        {
            get
            {
                return bluetoothDeviceInfo.DeviceName;
            }
        }


        /// <summary>
        /// Used as the grouping key in the discovery list: one text for remembered devices and
        /// another for the rest. The leading spaces become part of the group header.
        /// </summary>
        public string Paired
        {
            get
            {
                if (bluetoothDeviceInfo.Remembered == true) return "   Spárovaná zařízení";
                return "   Nespárovaná zařízení";
            }
        }

        /// <summary>
        /// Formats the address as six hex pairs joined by colons, taking bytes 5 down to 0. For
        /// bytes 11,22,33,44,55,66 at indexes 0 to 5, the result is "66:55:44:33:22:11". Returns
        /// null when no device info is set.
        /// </summary>
        public string GetAddresStr()
        {
            if (bluetoothDeviceInfo == null) return null;

            byte[] addr = bluetoothDeviceInfo.DeviceAddress.ToByteArray();

            StringBuilder sb = new StringBuilder();
            for (int i = 5; i >= 0; i--)
            {
                byte add = addr[i];
                sb.Append(add.ToString("X2")).Append(":");
            }

            // Drops the colon appended after the last pair.
            sb.Remove(sb.Length - 1, 1);

            return sb.ToString();

        }
    }




}
