// Stand-in for CoreAudioApi, the managed wrapper of Windows' audio endpoints: the active render endpoints
// of the host state file (stubs/HostState.cs), a "Bluetooth Audio Renderer" for each device whose audio
// sink is connected and the endpoints that the file lists.
using System;
using System.Collections.Generic;
using System.Linq;
using HostStandIn;

namespace CoreAudioApi
{
    public enum EDataFlow
    {
        eRender
    }

    public enum EDeviceState
    {
        Active
    }

    public class MMDeviceEnumerator
    {
        /// <summary>
        /// Both arguments are ignored in this stub, which returns the listed endpoints for any flow
        /// or state, whereas the real enumerator asks Windows for just the matching ones.
        /// </summary>
        public MMDeviceCollection EnumerateAudioEndPoints(EDataFlow dataFlow, EDeviceState stateMask)
        {
            var rows = HostState.Read();
            var bluetoothEndPoints = from row in HostState.Devices(rows)
                                     where HostState.Names(row[5]).Contains("AudioSink")
                                     select new MMDevice(row[6], "Bluetooth Audio Renderer", row[2]);
            var otherEndPoints = from row in rows
                                 where row[0] == "endpoint"
                                 select new MMDevice(row[1], row[2], row[2]);
            return new MMDeviceCollection(bluetoothEndPoints.Concat(otherEndPoints).ToList());
        }
    }

    public class MMDeviceCollection
    {
        private readonly List<MMDevice> _devices;

        internal MMDeviceCollection(List<MMDevice> devices)
        {
            _devices = devices;
        }

        public int Count
        {
            get { return _devices.Count; }
        }

        public MMDevice this[int index]
        {
            get { return _devices[index]; }
        }
    }

    public class MMDevice
    {
        // PKEY_DeviceInterface_FriendlyName: the name of the device behind the endpoint.
        private static readonly PropertyKey InterfaceFriendlyNameKey = new PropertyKey(new Guid("026e516e-b814-414b-83cd-856d6fef4822"), 2);

        internal MMDevice(string guid, string friendlyName, string interfaceFriendlyName)
        {
            ID = "{0.0.0.00000000}.{" + guid + "}";
            FriendlyName = friendlyName;
            // The store holds only this one property, whereas the one Windows gives for an
            // endpoint holds many.
            Properties = new PropertyStore(new PropertyStoreProperty(InterfaceFriendlyNameKey, interfaceFriendlyName));
        }

        public string ID { get; private set; }

        public string FriendlyName { get; private set; }

        public PropertyStore Properties { get; private set; }
    }

    public class PropertyStore
    {
        private readonly PropertyStoreProperty[] _properties;

        internal PropertyStore(params PropertyStoreProperty[] properties)
        {
            _properties = properties;
        }

        public int Count
        {
            get { return _properties.Length; }
        }

        public PropertyStoreProperty this[int index]
        {
            get { return _properties[index]; }
        }
    }

    public class PropertyStoreProperty
    {
        internal PropertyStoreProperty(PropertyKey key, object value)
        {
            Key = key;
            Value = value;
        }

        public PropertyKey Key { get; private set; }

        public object Value { get; private set; }
    }

    public struct PropertyKey
    {
        public Guid fmtid;
        public int pid;

        public PropertyKey(Guid fmtid, int pid)
        {
            this.fmtid = fmtid;
            this.pid = pid;
        }
    }
}
