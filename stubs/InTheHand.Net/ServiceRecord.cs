// Stand-in for 32feet.NET's SDP record types: a record holds the service class id list of one service.
using System;
using System.Collections.Generic;

namespace InTheHand.Net.Bluetooth
{
    public enum ServiceAttributeId : ushort
    {
        ServiceClassIdList = 0x0001
    }

    public enum ElementType
    {
        ElementSequence,
        Uuid16,
        Uuid32,
        Uuid128
    }

    public class ServiceRecord
    {
        private readonly Dictionary<ServiceAttributeId, ServiceAttribute> _attributes = new Dictionary<ServiceAttributeId, ServiceAttribute>();

        internal ServiceRecord(Guid serviceClass)
        {
            // A class that the Bluetooth SIG assigned is listed by its 16-bit short form, another by its 128-bit UUID.
            var uuid16 = (UInt16)BitConverter.ToUInt32(serviceClass.ToByteArray(), 0);
            var classes = new List<ServiceElement>
            {
                BluetoothService.GetName(serviceClass) == null ? new ServiceElement(ElementType.Uuid128, serviceClass) : new ServiceElement(ElementType.Uuid16, uuid16)
            };
            _attributes[ServiceAttributeId.ServiceClassIdList] = new ServiceAttribute(new ServiceElement(ElementType.ElementSequence, classes));
        }

        public bool Contains(ServiceAttributeId id)
        {
            return _attributes.ContainsKey(id);
        }

        public ServiceAttribute GetAttributeById(ServiceAttributeId id)
        {
            return _attributes[id];
        }
    }

    public class ServiceAttribute
    {
        internal ServiceAttribute(ServiceElement value)
        {
            Value = value;
        }

        public ServiceElement Value { get; private set; }
    }

    public class ServiceElement
    {
        internal ServiceElement(ElementType elementType, object value)
        {
            ElementType = elementType;
            Value = value;
        }

        public ElementType ElementType { get; private set; }

        public object Value { get; private set; }

        public IList<ServiceElement> GetValueAsElementList()
        {
            return (IList<ServiceElement>)Value;
        }

        public Guid GetValueAsUuid()
        {
            // Here only a Uuid128 element casts to Guid: a Uuid16 element holds a UInt16 and
            // throws, whereas 32feet expands short UUIDs to the full Guid.
            return (Guid)Value;
        }
    }
}
