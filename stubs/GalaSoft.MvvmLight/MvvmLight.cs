// Stand-in for MvvmLight's ViewModelBase, RelayCommand and Messenger: what the view models call of them,
// handed on to CommunityToolkit.Mvvm.
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase : ObservableObject
    {
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand : ICommand
    {
        private readonly CommunityToolkit.Mvvm.Input.RelayCommand _command;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            _command = new CommunityToolkit.Mvvm.Input.RelayCommand(execute, canExecute);
        }

        // As WPF's commands do, it is also asked again whenever WPF suggests it (CommandManager.RequerySuggested).
        public event EventHandler CanExecuteChanged
        {
            add
            {
                _command.CanExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                _command.CanExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _command.Execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            _command.NotifyCanExecuteChanged();
        }
    }
}

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        private static readonly Messenger _default = new Messenger();

        public static Messenger Default
        {
            get { return _default; }
        }

        /// <summary>
        /// WeakReferenceMessenger, which this stub calls, throws InvalidOperationException when one
        /// recipient registers twice for one message type, whereas MvvmLight's Messenger keeps both
        /// actions.
        /// </summary>
        public void Register<TMessage>(object recipient, Action<TMessage> action) where TMessage : class
        {
            WeakReferenceMessenger.Default.Register<TMessage>(recipient, (r, message) => action(message));
        }

        public void Send<TMessage>(TMessage message) where TMessage : class
        {
            WeakReferenceMessenger.Default.Send(message);
        }
    }
}
