/*
 * Empty marker sent through the messenger when an audio connection attempt finishes.
 */
using BluetoothConnector.Model;

namespace BluetoothConnector.ViewModels
{
    class AudioDeviceConnectedMessage
    {
    }
}
