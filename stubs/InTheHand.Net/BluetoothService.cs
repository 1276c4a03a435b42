// Stand-in for 32feet.NET's BluetoothService: the Bluetooth SIG's assigned 16-bit UUIDs of the protocols
// and service classes, as Guids in the Bluetooth base UUID, and their names.
using System;
using System.Linq;

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothService
    {
        // Protocols
        public static readonly Guid SdpProtocol = FromShortUuid(0x0001);
        public static readonly Guid UdpProtocol = FromShortUuid(0x0002);
        public static readonly Guid RFCommProtocol = FromShortUuid(0x0003);
        public static readonly Guid TcpProtocol = FromShortUuid(0x0004);
        public static readonly Guid TcsBinProtocol = FromShortUuid(0x0005);
        public static readonly Guid TcsAtProtocol = FromShortUuid(0x0006);
        public static readonly Guid AttProtocol = FromShortUuid(0x0007);
        public static readonly Guid ObexProtocol = FromShortUuid(0x0008);
        public static readonly Guid IPProtocol = FromShortUuid(0x0009);
        public static readonly Guid FtpProtocol = FromShortUuid(0x000A);
        public static readonly Guid HttpProtocol = FromShortUuid(0x000C);
        public static readonly Guid WspProtocol = FromShortUuid(0x000E);
        public static readonly Guid BnepProtocol = FromShortUuid(0x000F);
        public static readonly Guid UpnpProtocol = FromShortUuid(0x0010);
        public static readonly Guid HidpProtocol = FromShortUuid(0x0011);
        public static readonly Guid HardcopyControlChannelProtocol = FromShortUuid(0x0012);
        public static readonly Guid HardcopyDataChannelProtocol = FromShortUuid(0x0014);
        public static readonly Guid HardcopyNotificationProtocol = FromShortUuid(0x0016);
        public static readonly Guid AvctpProtocol = FromShortUuid(0x0017);
        public static readonly Guid AvdtpProtocol = FromShortUuid(0x0019);
        public static readonly Guid CmtpProtocol = FromShortUuid(0x001B);
        public static readonly Guid UdiCPlainProtocol = FromShortUuid(0x001D);
        public static readonly Guid McapControlChannelProtocol = FromShortUuid(0x001E);
        public static readonly Guid McapDataChannelProtocol = FromShortUuid(0x001F);
        public static readonly Guid L2CapProtocol = FromShortUuid(0x0100);

        // Service classes
        public static readonly Guid ServiceDiscoveryServer = FromShortUuid(0x1000);
        public static readonly Guid BrowseGroupDescriptor = FromShortUuid(0x1001);
        public static readonly Guid PublicBrowseGroup = FromShortUuid(0x1002);
        public static readonly Guid SerialPort = FromShortUuid(0x1101);
        public static readonly Guid LanAccessUsingPpp = FromShortUuid(0x1102);
        public static readonly Guid DialupNetworking = FromShortUuid(0x1103);
        public static readonly Guid IrMCSync = FromShortUuid(0x1104);
        public static readonly Guid ObexObjectPush = FromShortUuid(0x1105);
        public static readonly Guid ObexFileTransfer = FromShortUuid(0x1106);
        public static readonly Guid IrMCSyncCommand = FromShortUuid(0x1107);
        public static readonly Guid Headset = FromShortUuid(0x1108);
        public static readonly Guid CordlessTelephony = FromShortUuid(0x1109);
        public static readonly Guid AudioSource = FromShortUuid(0x110A);
        public static readonly Guid AudioSink = FromShortUuid(0x110B);
        public static readonly Guid AVRemoteControlTarget = FromShortUuid(0x110C);
        public static readonly Guid AdvancedAudioDistribution = FromShortUuid(0x110D);
        public static readonly Guid AVRemoteControl = FromShortUuid(0x110E);
        public static readonly Guid AVRemoteControlController = FromShortUuid(0x110F);
        public static readonly Guid Intercom = FromShortUuid(0x1110);
        public static readonly Guid Fax = FromShortUuid(0x1111);
        public static readonly Guid HeadsetAudioGateway = FromShortUuid(0x1112);
        public static readonly Guid Wap = FromShortUuid(0x1113);
        public static readonly Guid WapClient = FromShortUuid(0x1114);
        public static readonly Guid Panu = FromShortUuid(0x1115);
        public static readonly Guid Nap = FromShortUuid(0x1116);
        public static readonly Guid GN = FromShortUuid(0x1117);
        public static readonly Guid DirectPrinting = FromShortUuid(0x1118);
        public static readonly Guid ReferencePrinting = FromShortUuid(0x1119);
        public static readonly Guid BasicImaging = FromShortUuid(0x111A);
        public static readonly Guid ImagingResponder = FromShortUuid(0x111B);
        public static readonly Guid ImagingAutomaticArchive = FromShortUuid(0x111C);
        public static readonly Guid ImagingReferenceObjects = FromShortUuid(0x111D);
        public static readonly Guid Handsfree = FromShortUuid(0x111E);
        public static readonly Guid HandsfreeAudioGateway = FromShortUuid(0x111F);
        public static readonly Guid DirectPrintingReferenceObjects = FromShortUuid(0x1120);
        public static readonly Guid ReflectedUI = FromShortUuid(0x1121);
        public static readonly Guid BasicPrinting = FromShortUuid(0x1122);
        public static readonly Guid PrintingStatus = FromShortUuid(0x1123);
        public static readonly Guid HumanInterfaceDevice = FromShortUuid(0x1124);
        public static readonly Guid HardcopyCableReplacement = FromShortUuid(0x1125);
        public static readonly Guid HcrPrint = FromShortUuid(0x1126);
        public static readonly Guid HcrScan = FromShortUuid(0x1127);
        public static readonly Guid CommonIsdnAccess = FromShortUuid(0x1128);
        public static readonly Guid SimAccess = FromShortUuid(0x112D);
        public static readonly Guid PhonebookAccessPce = FromShortUuid(0x112E);
        public static readonly Guid PhonebookAccessPse = FromShortUuid(0x112F);
        public static readonly Guid PhonebookAccess = FromShortUuid(0x1130);
        public static readonly Guid HeadsetHeadset = FromShortUuid(0x1131);
        public static readonly Guid MessageAccessServer = FromShortUuid(0x1132);
        public static readonly Guid MessageNotificationServer = FromShortUuid(0x1133);
        public static readonly Guid MessageAccessProfile = FromShortUuid(0x1134);
        public static readonly Guid GlobalNavigationSatelliteSystem = FromShortUuid(0x1135);
        public static readonly Guid GlobalNavigationSatelliteSystemServer = FromShortUuid(0x1136);
        public static readonly Guid PnPInformation = FromShortUuid(0x1200);
        public static readonly Guid GenericNetworking = FromShortUuid(0x1201);
        public static readonly Guid GenericFileTransfer = FromShortUuid(0x1202);
        public static readonly Guid GenericAudio = FromShortUuid(0x1203);
        public static readonly Guid GenericTelephony = FromShortUuid(0x1204);
        public static readonly Guid VideoSource = FromShortUuid(0x1303);
        public static readonly Guid VideoSink = FromShortUuid(0x1304);
        public static readonly Guid VideoDistribution = FromShortUuid(0x1305);
        public static readonly Guid HealthDevice = FromShortUuid(0x1400);
        public static readonly Guid HealthDeviceSource = FromShortUuid(0x1401);
        public static readonly Guid HealthDeviceSink = FromShortUuid(0x1402);

        /// <summary>
        /// The name of the field that holds the UUID, or null.
        /// </summary>
        public static string GetName(Guid uuid)
        {
            return (from field in typeof(BluetoothService).GetFields()
                    where (Guid)field.GetValue(null) == uuid
                    select field.Name).FirstOrDefault();
        }

        public static string GetName(UInt16 uuid16)
        {
            return GetName(FromShortUuid(uuid16));
        }

        public static string GetName(UInt32 uuid32)
        {
            return GetName(FromShortUuid(uuid32));
        }

        private static Guid FromShortUuid(UInt32 uuid)
        {
            return new Guid(uuid, 0x0000, 0x1000, 0x80, 0x00, 0x00, 0x80, 0x5F, 0x9B, 0x34, 0xFB);
        }
    }
}
