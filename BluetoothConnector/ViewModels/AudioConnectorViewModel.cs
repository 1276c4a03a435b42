/*
 * Lets the user pick a paired Bluetooth device and connect it as an audio device without blocking
 * the UI. ConnectCommand sets IsConnecting and starts a BackgroundWorker that calls
 * ConnectAudioDevice and stores any BluetoothException in a field. The completion handler shows
 * that error in a message box and then clears IsConnecting. Clearing IsConnecting broadcasts an
 * AudioDeviceConnectedMessage through the default messenger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BluetoothConnector.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace BluetoothConnector.ViewModels
{
    public class AudioConnectorViewModel : ViewModelBase
    {
        private BluetoothManager _manager;
        
        BluetoothDevice _selectedDevice;
        bool _isConnecting;
        private Exception _workerException;        

        public AudioConnectorViewModel()
        {
            _manager = new BluetoothManager();

            // The paired list is copied once, so devices paired later appear only in a new view
            // model.
            Devices = new List<BluetoothDevice>(_manager.GetPairedDevices());

            // Disabled with no device selected or while a connection runs, which also keeps
            // RunWorkerAsync from being called on a busy worker.
            ConnectCommand = new RelayCommand(
                ConnectDevice, 
                () => SelectedDevice != null && !IsConnecting);

            _worker.DoWork += Worker_DoWork;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        public IEnumerable<BluetoothDevice> Devices { get; private set; }

        public RelayCommand ConnectCommand { get; set; }
 
        public BluetoothDevice SelectedDevice 
        {
            get { return _selectedDevice; }
            
            set 
            {
                _selectedDevice = value;
                RaisePropertyChanged("SelectedDevice");
                ConnectCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsConnecting 
        {
            get { return _isConnecting; }
            
            set 
            {
                _isConnecting = value;

                // Sent on every change to false, including after a failed attempt, so listeners
                // refresh either way.
                if (!_isConnecting)
                    Messenger.Default.Send(new AudioDeviceConnectedMessage());

                RaisePropertyChanged("IsConnecting");                
                ConnectCommand.RaiseCanExecuteChanged();
            }
        }

        private void ConnectDevice()
        {
            IsConnecting = true;
            
            _worker.RunWorkerAsync();
        }
        
        private BackgroundWorker _worker = new BackgroundWorker();

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reset each run so an earlier failure is not reported again.
            _workerException = null;

            try
            {
                _manager.ConnectAudioDevice(SelectedDevice);
            }
            catch (BluetoothException ex)
            {
                // Kept in a field so the completion handler can show it on the thread that started
                // the worker.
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

            // Set after any error is shown, re-enabling the command and sending the connected
            // message.
            IsConnecting = false;
        }
    }
}
