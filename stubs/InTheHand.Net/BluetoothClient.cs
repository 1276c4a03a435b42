// Stand-in for 32feet.NET's BluetoothClient, BluetoothDeviceInfo and BluetoothAddress: the paired devices
// of the host state file (stubs/HostState.cs), each answering live from that file, as Windows' stack does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using HostStandIn;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net
{
    public class BluetoothAddress
    {
        private readonly string _address;

        internal BluetoothAddress(string address)
        {
            _address = address;
        }

        public override string ToString()
        {
            return _address;
        }
    }
}

namespace InTheHand.Net.Sockets
{
    public class BluetoothClient
    {
        /// <summary>
        /// Gives the paired devices; the host state file holds no others.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown, bool discoverableOnly)
        {
            // Only maxDevices is honoured here; the other flags are ignored, while 32feet.NET
            // filters by them.
            return (from row in HostState.Devices(HostState.Read())
                    select new BluetoothDeviceInfo(row[1])).Take(maxDevices).ToArray();
        }
    }

    public class BluetoothDeviceInfo
    {
        internal BluetoothDeviceInfo(string address)
        {
            DeviceAddress = new BluetoothAddress(address);
        }

        public BluetoothAddress DeviceAddress { get; private set; }

        public string DeviceName
        {
            get { return Row(HostState.Read())[2]; }
        }

        public bool Connected
        {
            get { return InstalledServices.Any(); }
        }

        /// <summary>
        /// The services that are connected.
        /// </summary>
        public Guid[] InstalledServices
        {
            get { return HostState.Names(Row(HostState.Read())[5]).Select(ServiceId).ToArray(); }
        }

        /// <summary>
        /// One record for each offered service that uses the given protocol or is of the given class;
        /// every service runs over L2CAP.
        /// </summary>
        public ServiceRecord[] GetServiceRecords(Guid service)
        {
            return (from name in HostState.Names(ReachableRow(HostState.Read())[4])
                    let serviceClass = ServiceId(name)
                    where service == BluetoothService.L2CapProtocol || service == serviceClass
                    select new ServiceRecord(serviceClass)).ToArray();
        }

        public void SetServiceState(Guid service, bool state)
        {
            var rows = HostState.Read();
            var row = Row(rows);
            // A device that is off never hears the request: nothing changes.
            if (row[3] == "off")
                return;

            var name = BluetoothService.GetName(service);
            if (!HostState.Names(row[4]).Contains(name))
                throw new ArgumentException(String.Format("The device does not offer the service {0}.", service));

            var connected = HostState.Names(row[5]).ToList();
            if (state && !connected.Contains(name))
            {
                connected.Add(name);
                // Windows gives the audio endpoint a new id each time the audio sink connects.
                if (service == BluetoothService.AudioSink)
                    row[6] = Guid.NewGuid().ToString();
            }
            else if (!state)
            {
                connected.Remove(name);
            }
            row[5] = String.Join(",", connected);
            HostState.Write(rows);
        }

        private string[] Row(List<string[]> rows)
        {
            return HostState.Devices(rows).First(row => row[1] == DeviceAddress.ToString());
        }

        private string[] ReachableRow(List<string[]> rows)
        {
            var row = Row(rows);
            if (row[3] == "off")
                throw new SocketException((int)SocketError.TimedOut);

            return row;
        }

        private static Guid ServiceId(string name)
        {
            // A service of the device's maker is named by its 128-bit UUID.
            Guid uuid;
            return Guid.TryParse(name, out uuid) ? uuid : (Guid)typeof(BluetoothService).GetField(name).GetValue(null);
        }
    }
}
