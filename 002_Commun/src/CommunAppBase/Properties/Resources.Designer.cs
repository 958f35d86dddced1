namespace CommunAppBase.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CommunAppBase.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ChannelTypeMyGUID {
            get {
                return ResourceManager.GetString("ChannelTypeMyGUID", resourceCulture);
            }
        }

        internal static string ChannelTypeSerialPort {
            get {
                return ResourceManager.GetString("ChannelTypeSerialPort", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_115200 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_115200", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_19200 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_19200", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_230400 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_230400", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_250000 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_250000", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_38400 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_38400", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_460800 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_460800", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_57600 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_57600", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_921600 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_921600", resourceCulture);
            }
        }

        internal static string COMPortSpeedBaud_9600 {
            get {
                return ResourceManager.GetString("COMPortSpeedBaud_9600", resourceCulture);
            }
        }

        internal static string COMPortSpeedNone {
            get {
                return ResourceManager.GetString("COMPortSpeedNone", resourceCulture);
            }
        }

        internal static string ConnectTypeBlueTooth {
            get {
                return ResourceManager.GetString("ConnectTypeBlueTooth", resourceCulture);
            }
        }

        internal static string ConnectTypeCOM {
            get {
                return ResourceManager.GetString("ConnectTypeCOM", resourceCulture);
            }
        }

        internal static string ConnectTypeHID {
            get {
                return ResourceManager.GetString("ConnectTypeHID", resourceCulture);
            }
        }

        internal static string ConnectTypeNone {
            get {
                return ResourceManager.GetString("ConnectTypeNone", resourceCulture);
            }
        }

        internal static string ConnectTypeUSBDevice {
            get {
                return ResourceManager.GetString("ConnectTypeUSBDevice", resourceCulture);
            }
        }

        internal static string ConnectTypeUSBFTDI {
            get {
                return ResourceManager.GetString("ConnectTypeUSBFTDI", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_115200 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_115200", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_19200 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_19200", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_230400 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_230400", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_250000 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_250000", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_38400 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_38400", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_460800 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_460800", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_57600 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_57600", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_921600 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_921600", resourceCulture);
            }
        }

        internal static string USBFTDISpeedBaud_9600 {
            get {
                return ResourceManager.GetString("USBFTDISpeedBaud_9600", resourceCulture);
            }
        }

        internal static string USBFTDISpeedNone {
            get {
                return ResourceManager.GetString("USBFTDISpeedNone", resourceCulture);
            }
        }
    }
}
