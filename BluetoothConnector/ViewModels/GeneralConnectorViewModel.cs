/*
 * Lets the user pick a paired device, see its services, and connect or disconnect the selected
 * service on a background thread. Selecting a device refills Services from the manager.
 * ToggleConnectCommand sets IsConnecting and starts a BackgroundWorker that calls
 * ToggleServiceState, keeping any BluetoothException for the completion handler to show. Clearing
 * IsConnecting, and any AudioDeviceConnectedMessage received, reloads the service list so the
 * Connect/Disconnect label and command state follow the new connection states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BluetoothConnector.Model;
using GalaSoft.MvvmLight;
using System.Windows;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace BluetoothConnector.ViewModels
{
    public class GeneralConnectorViewModel : ViewModelBase
    {
        private BluetoothManager _manager;
        
        BluetoothDevice _selectedDevice;
        bool _isConnecting;
        private Exception _workerException;
        BluetoothServiceInfo _selectedService;

        public GeneralConnectorViewModel()
        {
            _manager = new BluetoothManager();

            Devices = new List<BluetoothDevice>(_manager.GetPairedDevices());
            // The same collection instance is cleared and refilled in place, so bindings to
            // Services never need to rebind.
            Services = new ObservableCollection<BluetoothServiceInfo>();

            // Enabled only when both a device and a service are chosen and no toggle is running.
            ToggleConnectCommand = new RelayCommand(
                ToggleConnectDevice,
                () =>
                    SelectedDevice != null 
                    && SelectedService != null 
                    && !IsConnecting);

            _worker.DoWork += Worker_DoWork;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

            // An audio connection made by the other view model can change service states, so it
            // triggers a reload here.
            Messenger.Default.Register<AudioDeviceConnectedMessage>(this, MessageReceived);
        }

        private void MessageReceived(AudioDeviceConnectedMessage message)
        {
            // Without a selected device there is nothing to query, so the reload is skipped.
            if (SelectedDevice != null)
                UpdateServices();
        }

        public IEnumerable<BluetoothDevice> Devices { get; private set; }

        public ObservableCollection<BluetoothServiceInfo> Services { get; private set; }

        public RelayCommand ToggleConnectCommand { get; set; }

        public BluetoothDevice SelectedDevice
        {
            get { return _selectedDevice; }
            
            set 
            {
                _selectedDevice = value;
                // Services are reloaded before the change notification, so anything reacting to
                // SelectedDevice sees the matching services.
                UpdateServices();

                RaisePropertyChanged("SelectedDevice");
            }
        }

        public BluetoothServiceInfo SelectedService
        {
            get { return _selectedService; }
            
            set 
            {
                _selectedService = value;
                RaisePropertyChanged("Services");
                RaisePropertyChanged("ToggleConnectString"); 
                ToggleConnectCommand.RaiseCanExecuteChanged();
            }
        }

        private void UpdateServices()
        {
            Services.Clear();

            foreach (var service in _manager.GetServices(SelectedDevice))
                Services.Add(service);

            // The label and command state depend on IsConnected, which the freshly loaded services
            // may report differently.
            RaisePropertyChanged("ToggleConnectString");                
            ToggleConnectCommand.RaiseCanExecuteChanged();
        }

        public string ToggleConnectString
        {
            get
            {
                // Example: a selected service whose IsConnected is true gives "Disconnect"; with
                // no service chosen the label falls back to "Connect".
                if (SelectedDevice != null && SelectedService != null)
                    return SelectedService.IsConnected ? "Disconnect" : "Connect";
                
                return "Connect";
            }
        }

        public bool IsConnecting 
        {
            get { return _isConnecting; }
            
            set 
            {
                _isConnecting = value;
                
                RaisePropertyChanged("IsConnecting");

                // After a toggle finishes, the reload picks up the new IsConnected values and
                // re-raises CanExecuteChanged through UpdateServices.
                if (!_isConnecting) 
                    UpdateServices();
            }
        }

        private void ToggleConnectDevice()
        {
            IsConnecting = true;
            
            _worker.RunWorkerAsync();
        }

        private BackgroundWorker _worker = new BackgroundWorker();

        /// <summary>
        /// Reads SelectedDevice and SelectedService on the worker thread at the moment the work
        /// starts.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cleared each run so an earlier failure is not shown again.
            _workerException = null;

            try
            {
                _manager.ToggleServiceState(SelectedDevice, SelectedService);
            }
            catch (BluetoothException ex)
            {
                _workerException = ex;
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_workerException != null)
            {
                var error = string.Format("Error: {0}", _workerException.Message);
                MessageBox.Show(error, "Bluetooth Connector");
            }

            // Set after any error is shown, so services reload whether or not the toggle
            // succeeded.
            IsConnecting = false;
        }
    }
}
