/*
 * Finds paired Bluetooth devices, lists the services each one offers and toggles single services.
 * It can also reconnect a device's audio sink and make that sink the default playback endpoint.
 * GetPairedDevices must run first, because it fills the device list that GetUnderlyingDevice
 * searches by address, and every other public method goes through that lookup. Service names come
 * from a name-to-Guid table that the constructor builds once by reflection. The audio switch
 * compares active render endpoint ids before and after the reconnect, finds the endpoint by device
 * name and passes its id to an external program.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using InTheHand.Net.Sockets;
using InTheHand.Net.Bluetooth;
using System.Linq;
using System.Threading;
using System.IO;
using System.Diagnostics;
using CoreAudioApi;

namespace BluetoothConnector.Model
{
    /// <summary>
    /// Every failure the manager reports is wrapped in this type, and its messages are worded for
    /// the person using the program.
    /// </summary>
    public class BluetoothException : Exception
    {
        public BluetoothException(string message)
            : base(message)
        {
        }

        public BluetoothException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }


    public class BluetoothManager
    {
        /// <summary>
        /// This is a relative name, so File.Exists resolves it against the current working
        /// directory, which is the directory named in the error when the file is missing.
        /// </summary>
        private const string _setDefaultAudioDeviceExeName = "SetDefaultAudioDevice.exe";

        /// <summary>
        /// It stays null until GetPairedDevices runs. Each call replaces the whole list, so a
        /// device wrapped by an earlier call is found only if its address is still present.
        /// </summary>
        private List<BluetoothDeviceInfo> _deviceInfos;
        
        /// <summary>
        /// Maps service names, as BluetoothService.GetName reports them, to their Guids.
        /// GetServices looks up here the name it parses from each record.
        /// </summary>
        Dictionary<string, Guid> _serviceNameToIdDictionary;

        public BluetoothManager()
        {
            this.PopulateServices();
        }

        /// <summary>
        /// Reads every public Guid field of BluetoothService as a static value. If two Guids have
        /// the same name, the later field wins because the indexer overwrites.
        /// </summary>
        private void PopulateServices()
        {
            _serviceNameToIdDictionary = new Dictionary<string, Guid>();
            // Use reflection to populate a list of all the built-in services and their guids.
            var type = typeof(BluetoothService);

            var fields = type.GetFields();

            foreach (var item in fields)
            {
                if (item.FieldType == typeof(Guid))
                {
                    var guid = (Guid)item.GetValue(null);
                    
                    var name = BluetoothService.GetName(guid);

                    _serviceNameToIdDictionary[name] = guid;
                }
            }
        }

        /// <summary>
        /// Asks for up to 255 devices, including authenticated and remembered ones but not unknown
        /// ones. It keeps the raw records for later address lookups and returns a deferred sequence
        /// that builds new wrappers each time it is enumerated.
        /// </summary>
        public IEnumerable<BluetoothDevice> GetPairedDevices()
        {
            var cli = new BluetoothClient();
            var bluetoothDevices = cli.DiscoverDevices(255, true, true, false, false);

            _deviceInfos = new List<BluetoothDeviceInfo>(bluetoothDevices);
            return from o in _deviceInfos
                   select new BluetoothDevice(o);
        }

        /// <summary>
        /// Gets all services supported by the bluetooth device.
        /// </summary>
        public IEnumerable<BluetoothServiceInfo> GetServices(BluetoothDevice device)
        {
            var list = new List<BluetoothServiceInfo>();

            var underlyingDevice = GetUnderlyingDevice(device);

            // We can get active services by using device.ConnectedServices (doesn't work with devices not currently connected)
            // or we can just get all the services under the assumption that all services work with all devices.
            try
            {
                // Requests the records that match the L2CAP protocol UUID. Any failure here or
                // while parsing is rethrown as BluetoothException, which carries the original
                // message but not the inner exception.
                ServiceRecord[] services = underlyingDevice.GetServiceRecords(BluetoothService.L2CapProtocol);
                foreach (ServiceRecord record in services)
                {
                    var svcClasses = GetServiceClasses(record);

                    // Unfortunately, InTheHand can't enumerate services that are not currently connected, so we end up parsing the service list to find a guid.
                    // A record without a class list, or whose first class has no name, is skipped.
                    string item = svcClasses.Split(new char[] { ' ', ',' } ).ElementAtOrDefault(1);
                    Guid serviceId;
                    // Example: the class text '0x1234 Foo, 0x5678 Bar' splits into '0x1234',
                    // 'Foo', '', '0x5678', 'Bar', so index 1 gives 'Foo', the first class's name.
                    // A record with only one unnamed class has no index 1 and yields null.
                    if (item != null && _serviceNameToIdDictionary.TryGetValue(item, out serviceId))
                        list.Add(new BluetoothServiceInfo(underlyingDevice, serviceId, item));
                }
            }
            catch (Exception ex)
            {
                throw new BluetoothException(String.Format("Error enumerating bluetooth services.  Is your device switched on?\n\nError: {0}", ex.Message));
            }
            
            return list;
        }

        /// <summary>
        /// Turns the record's service class list into text. Each entry is a hex id (4 digits for
        /// 16-bit, 8 for 32-bit) or a Guid string, followed by its known name, and entries are
        /// joined with ', '. It returns fixed error text when the attribute is missing or is not a
        /// sequence.
        /// </summary>
        private string GetServiceClasses(ServiceRecord record)
        {
            StringBuilder sb = new StringBuilder();
            if (record.Contains(ServiceAttributeId.ServiceClassIdList))
            {
                var attr = record.GetAttributeById(ServiceAttributeId.ServiceClassIdList);
                ServiceElement elemList = attr.Value;
                if (elemList.ElementType != ElementType.ElementSequence)
                {
                    return "attribute not a seq!";
                }
                else
                {
                    foreach (ServiceElement elem in elemList.GetValueAsElementList())
                    {
                        string name = null;
                        if (elem.ElementType == ElementType.Uuid16)
                        {
                            name = BluetoothService.GetName((UInt16)elem.Value);
                            sb.AppendFormat(CultureInfo.InvariantCulture, "0x{0:X4}", elem.Value);
                        }
                        else if (elem.ElementType == ElementType.Uuid32)
                        {
                            name = BluetoothService.GetName((UInt32)elem.Value);
                            sb.AppendFormat(CultureInfo.InvariantCulture, "0x{0:X8}", elem.Value);
                        }
                        else if (elem.ElementType == ElementType.Uuid128)
                        {
                            name = BluetoothService.GetName(elem.GetValueAsUuid());
                            sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", elem.GetValueAsUuid());
                        }
                        if (name != null)
                        {
                            sb.AppendFormat(CultureInfo.InvariantCulture, " {0}", name);
                        }
                        sb.Append(", ");
                    }
                    // Removes the separator appended after the last element.
                    sb.Length -= ", ".Length;
                }
            }
            else
            {
                return "no class list!";
            }
            return sb.ToString();
        }

        /// <summary>
        /// Cycles the audio sink service on, off and on again, then waits up to about 30 seconds
        /// for a new render endpoint id to appear. After that it finds the endpoint by device name
        /// and runs the external program to make it the default multimedia device.
        /// </summary>
        public void ConnectAudioDevice(BluetoothDevice device)
        {
            var underlyingDevice = GetUnderlyingDevice(device);

            // This snapshot is taken before the reconnect so the loop below can spot an id that
            // was not active before.
            var lastDeviceIds = GetAudioDeviceIds();

            try
            {
                underlyingDevice.SetServiceState(BluetoothService.AudioSink, true);
                underlyingDevice.SetServiceState(BluetoothService.AudioSink, false);
                // The sequence ends with the sink enabled, whatever its state was before.
                underlyingDevice.SetServiceState(BluetoothService.AudioSink, true);
            }
            catch (Exception ex)
            {
                throw new BluetoothException("Failed to disconnect/connect the audio sink service for the selected bluetooth device.\n\nError: " + ex.Message, ex);
            }
            
            // Determine if we switched to a new audio device id.
            // Sometimes the audio device id doesn't change (Windows 8.1?), so we will never find the bluetooth device in this case.
            // This means we have no way of setting it to 'default'.  Grr.
            const int numIterations = 30;
            // Polls once a second for 30 rounds and stops early when an id changes, after a
            // further 3 second wait. If no id changes, the loop just runs out and the name search
            // below still runs.
            for (int i = 0; i < numIterations; i++)
            {
                var currentDeviceIds = GetAudioDeviceIds();
                bool deviceChanged = false;
                // The new list is scanned only when it is at least as long as the snapshot. If an
                // endpoint disappeared, that round counts as no change even when a new id also
                // appeared.
                if (currentDeviceIds.Count() >= lastDeviceIds.Count())
                {
                    foreach (var item in currentDeviceIds)
                    {
                        if (!lastDeviceIds.Contains(item))
                        {
                            deviceChanged = true;
                            break;
                        }

                    }
                }
                if (deviceChanged)
                {
                    // Sometimes it takes a while for the audio device to really become 'active', so wait a little longer.
                    Thread.Sleep(3000);
                    break;
                }
                Thread.Sleep(1000);
            }

            // The search runs whether or not the loop saw a change. A null result means no active
            // endpoint matched the name.
            var bluetoothAudioDevice = GetBluetoothAudioDevice(device.Name);
            if (bluetoothAudioDevice == null)
            {
                throw new BluetoothException("Failed to find the bluetooth audio device.  You will need to set the default audio device manually.");
            }

            if (!File.Exists(_setDefaultAudioDeviceExeName))
            {
                throw new BluetoothException(String.Format("Failed to find '{0}' in the current directory:\n\n{1}.", _setDefaultAudioDeviceExeName, Environment.CurrentDirectory));
            }

            // Example: an endpoint id '{0.0.0.00000000}.{G}' gives G. It is passed back in braces
            // followed by 'multimedia', as '{G} multimedia'.
            var audioDeviceId = GetAudioDeviceIdAsGuid(bluetoothAudioDevice);

            Process setDefaultAudioDeviceCommand = Process.Start(_setDefaultAudioDeviceExeName, String.Format("{{{0}}} {1}", audioDeviceId.ToString(), "multimedia"));
            // Blocks until the program exits. A nonzero exit code is reported together with the id
            // the program was given.
            setDefaultAudioDeviceCommand.WaitForExit();

            if (setDefaultAudioDeviceCommand.ExitCode != 0)
            {
                throw new BluetoothException(String.Format("Failed to change the default audio device for device id '{0}'.\n\nError code: {1}", audioDeviceId, setDefaultAudioDeviceCommand.ExitCode));
            }
        }

        /// <summary>
        /// Cuts off as many characters as '{0.0.0.00000000}.' has and parses the rest as a Guid.
        /// Only the prefix length is used, not its text, and an id whose remainder is not a Guid
        /// makes Guid.Parse throw.
        /// </summary>
        private static Guid GetAudioDeviceIdAsGuid(MMDevice audioDevice)
        {
            var idString = audioDevice.ID.Substring("{0.0.0.00000000}.".Length);
            return Guid.Parse(idString);
        }

        private BluetoothDeviceInfo GetUnderlyingDevice(BluetoothDevice selectedDevice)
        {
            // Matches on the address string. First throws when no stored record has that address
            // or when the list is empty.
            return (from o in _deviceInfos
                    where o.DeviceAddress.ToString() == selectedDevice.Address
                    select o).First();
        }
        
        /// <summary>
        /// Returns the parsed ids of all render endpoints that are active right now. The list is
        /// empty when none are active.
        /// </summary>
        private IEnumerable<Guid> GetAudioDeviceIds()
        {
            var result = new List<Guid>();

            MMDeviceEnumerator devEnum = new MMDeviceEnumerator();
            MMDeviceCollection endPoints = devEnum.EnumerateAudioEndPoints(EDataFlow.eRender, EDeviceState.Active);
            for (int index = 0; index < endPoints.Count; index++)
            {
                var id = GetAudioDeviceIdAsGuid(endPoints[index]);
                result.Add(id);
            }

            return result;
        }

        /// <summary>
        /// Returns the last device that matches the bluetooth device name.
        /// </summary>
        private MMDevice GetBluetoothAudioDevice(string bluetoothDeviceName)
        {
            MMDevice result = null;
            // Lowercased once so that the comparison below ignores case.
            var bluetoothNameToCheck = bluetoothDeviceName.ToLower();
            
            // Any error while enumerating or reading properties ends the search silently, and
            // whatever matched before it is returned, possibly null.
            try
            {
                MMDeviceEnumerator devEnum = new MMDeviceEnumerator();
                MMDeviceCollection endPoints = devEnum.EnumerateAudioEndPoints(EDataFlow.eRender, EDeviceState.Active);
                for (int index = 0; index < endPoints.Count; index++)
                {
                    MMDevice mmDevice = endPoints[index];
                    // Only endpoints with exactly this friendly name are inspected. A later
                    // matching endpoint overwrites an earlier one, which is why the last match is
                    // returned.
                    if (mmDevice.FriendlyName == "Bluetooth Audio Renderer")
                    {
                        Dictionary<PropertyKey, object> map = new Dictionary<PropertyKey, object>();
                        for (int j = 0; j < mmDevice.Properties.Count; ++j)
                        {
                            // Example: the device name 'Headset X' matches a property whose text
                            // is 'My HEADSET x Stereo', because both sides are lowercased before
                            // Contains.
                            if (mmDevice.Properties[j].Value.ToString().ToLower().Contains(bluetoothNameToCheck))
                            {
                                result = mmDevice;
                                break;
                            }

                            map.Add(mmDevice.Properties[j].Key, mmDevice.Properties[j].Value);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Requests the opposite of the service's current installed state, then blocks the calling
        /// thread until the device reports the change or the wait runs out.
        /// </summary>
        public void ToggleServiceState(BluetoothDevice device, BluetoothServiceInfo service)
        {
            var bluetoothDevice = GetUnderlyingDevice(device);

            // Captured before the request so the loop waits for a change away from this value.
            var wasConnected = service.IsConnected;
            
            bluetoothDevice.SetServiceState(service.ServiceId, !service.IsConnected);
            
            // Give up after ten seconds: a device that is off or refuses never changes the state.
            const int numIterations = 100;
            // Each pass rereads IsConnected from the device's installed services. Up to 100 sleeps
            // of 100 ms run before the throw at i equal to 100.
            for (int i = 0; service.IsConnected == wasConnected; i++)
            {
                if (i == numIterations)
                {
                    throw new BluetoothException(String.Format("Failed to change the state of the '{0}' service.  Is your device switched on?", service.Name));
                }
                Thread.Sleep(100);
            }
        }
    }

}
