/*
 * Wraps a discovered device record and exposes its name, its address as text and whether it is
 * connected. Each property reads the wrapped record on every access, so nothing is cached.
 */
using InTheHand.Net.Sockets;

namespace BluetoothConnector.Model
{
    public class BluetoothDevice
    {
        private BluetoothDeviceInfo _info;

        internal BluetoothDevice(BluetoothDeviceInfo info)
        {
            _info = info;
        }

        public string Name
        {
            get
            {
                return _info.DeviceName;
            }
        }

        public string Address
        {
            get
            {
                return _info.DeviceAddress.ToString();
            }
        }

        public bool Connected
        {
            get
            {
                return _info.Connected;
            }
        }
    }
}
