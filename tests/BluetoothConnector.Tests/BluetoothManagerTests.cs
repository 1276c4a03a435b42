using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BluetoothConnector.Model;
using Xunit;

namespace BluetoothConnector.Tests
{
    // Each test runs in a folder of its own, made the current directory, with a host state file that it writes.
    // The tests of this class run one at a time.
    public class BluetoothManagerTests : IDisposable
    {
        private const string StateFile = "bluetooth-host.txt";
        /// <summary>
        /// The headphones' endpoint guid as first written; if index 6 of the first row later
        /// differs from it, the audio sink was connected again.
        /// </summary>
        private const string HeadphonesEndpoint = "5b0a3f0e-1c4d-4f6e-9a7b-2c8d9e0f1a2b";

        private readonly string _previousDirectory = Environment.CurrentDirectory;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly BluetoothManager _manager;

        public BluetoothManagerTests()
        {
            Directory.CreateDirectory(_folder);
            Environment.CurrentDirectory = _folder;
            File.WriteAllLines(StateFile, new[]
            {
                "device|00:1A:7D:DA:71:13|Headphones|on|AudioSink,AVRemoteControl,Handsfree|AudioSink|" + HeadphonesEndpoint,
                // The keyboard also offers a service of its maker's, whose 128-bit UUID has no name.
                "device|00:1B:DC:0F:20:5A|Keyboard|on|HumanInterfaceDevice,9e6e8c1a-2f4b-4a57-8d3c-6b1f0a2e4d75||",
                "device|00:1E:C2:A1:B4:07|Speaker|off|AudioSink||",
                "endpoint|0e3a1f6c-7d2b-4c8e-b1a9-3f5e6d7c8b9a|Speakers",
            });
            _manager = new BluetoothManager();
        }

        public void Dispose()
        {
            // The old directory is restored before the delete, because Windows will not remove a
            // folder that is a process's current directory.
            Environment.CurrentDirectory = _previousDirectory;
            Directory.Delete(_folder, true);
        }

        private BluetoothDevice Device(string name)
        {
            // Single throws unless exactly one paired device has this name.
            return _manager.GetPairedDevices().Single(o => o.Name == name);
        }

        [Fact]
        public void GetPairedDevicesGivesTheHostsDevices()
        {
            var devices = _manager.GetPairedDevices().ToList();

            Assert.Equal(new[] { "Headphones", "Keyboard", "Speaker" }, devices.Select(o => o.Name));
            Assert.Equal(new[] { "00:1A:7D:DA:71:13", "00:1B:DC:0F:20:5A", "00:1E:C2:A1:B4:07" }, devices.Select(o => o.Address));
        }

        [Fact]
        public void GetServicesGivesEachServiceWithItsState()
        {
            var services = _manager.GetServices(Device("Headphones")).ToList();

            Assert.Equal(new[] { "AudioSink", "AVRemoteControl", "Handsfree" }, services.Select(o => o.Name));
            Assert.Equal(new[] { true, false, false }, services.Select(o => o.IsConnected));
            // The maker's service, which has no name, is expected to be left out of the list.
            Assert.Equal(new[] { "HumanInterfaceDevice" }, _manager.GetServices(Device("Keyboard")).Select(o => o.Name));
        }

        [Fact]
        public void GetServicesOfASwitchedOffDeviceThrows()
        {
            Assert.Throws<BluetoothException>(() => _manager.GetServices(Device("Speaker")));
        }

        [Fact]
        public void ToggleServiceStateConnectsAndDisconnects()
        {
            var device = Device("Headphones");
            var handsfree = _manager.GetServices(device).Single(o => o.Name == "Handsfree");

            _manager.ToggleServiceState(device, handsfree);

            // The program's other manager sees the change too.
            var otherManager = new BluetoothManager();
            var otherDevice = otherManager.GetPairedDevices().Single(o => o.Name == "Headphones");
            Assert.True(otherManager.GetServices(otherDevice).Single(o => o.Name == "Handsfree").IsConnected);

            _manager.ToggleServiceState(device, handsfree);

            // The second toggle disconnects the service, and the manager is expected to update
            // IsConnected on the service object it was given.
            Assert.False(handsfree.IsConnected);
        }

        [Fact]
        public void ConnectAudioDeviceMakesItsNewEndpointTheDefault()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "SetDefaultAudioDevice.exe"), "SetDefaultAudioDevice.exe");

            _manager.ConnectAudioDevice(Device("Headphones"));

            var lines = File.ReadAllLines(StateFile);
            var newEndpoint = lines[0].Split('|')[6];
            Assert.NotEqual(HeadphonesEndpoint, newEndpoint);
            Assert.Contains("default|multimedia|" + newEndpoint, lines);
        }

        [Fact(Timeout = 60000)]
        public async Task ToggleServiceStateOfADeviceSwitchedOffThrows()
        {
            var device = Device("Headphones");
            var handsfree = _manager.GetServices(device).Single(o => o.Name == "Handsfree");
            File.WriteAllLines(StateFile, File.ReadAllLines(StateFile).Select(line => line.Replace("|Headphones|on|", "|Headphones|off|")));

            // xUnit applies Timeout only to async tests, which is why Task.Run is used here; the
            // timeout stops the test if the manager never gives up.
            await Assert.ThrowsAsync<BluetoothException>(() => Task.Run(() => _manager.ToggleServiceState(device, handsfree)));
        }

        [Fact]
        public void ConnectAudioDeviceSeesTheEndpointThatConnectingAdds()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "SetDefaultAudioDevice.exe"), "SetDefaultAudioDevice.exe");
            var device = Device("Headphones");
            // The sink starts connected, so it is disconnected first; ConnectAudioDevice then
            // connects it, which adds a new endpoint.
            _manager.ToggleServiceState(device, _manager.GetServices(device).Single(o => o.Name == "AudioSink"));

            var stopwatch = Stopwatch.StartNew();
            _manager.ConnectAudioDevice(device);

            // The model waits up to 30 s for a new endpoint, then 3 s more once it is seen.
            Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(15));
        }

        [Fact]
        public void ConnectAudioDeviceWithoutSetDefaultAudioDeviceThrows()
        {
            var ex = Assert.Throws<BluetoothException>(() => _manager.ConnectAudioDevice(Device("Headphones")));

            Assert.Contains("SetDefaultAudioDevice.exe", ex.Message);
        }

        [Fact]
        public void ConnectAudioDeviceWithoutAudioSinkThrows()
        {
            // The keyboard offers no audio sink.
            Assert.Throws<BluetoothException>(() => _manager.ConnectAudioDevice(Device("Keyboard")));
        }
    }
}
