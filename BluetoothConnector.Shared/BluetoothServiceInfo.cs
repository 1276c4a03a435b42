/*
 * Identifies one service of a device by its Guid and display name. IsConnected is not stored;
 * every read checks whether the Guid is among the device record's installed services, which is the
 * value the manager's toggle loop waits on.
 */
using System;
using System.Linq;
using InTheHand.Net.Sockets;

namespace BluetoothConnector.Model
{
    public class BluetoothServiceInfo
    {
        private BluetoothDeviceInfo _device;

        internal BluetoothServiceInfo(BluetoothDeviceInfo device, Guid serviceId, string name)
        {
            _device = device;
            this.ServiceId = serviceId;
            this.Name = name;
        }

        public Guid ServiceId { get; private set; }

        public string Name { get; private set; }

        public bool IsConnected
        {
            get
            {
                return _device.InstalledServices.Contains(this.ServiceId);
            }
        }
    }

}
