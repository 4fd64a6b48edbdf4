/*
 * Stores view-model property values in a dictionary keyed by property name and raises
 * PropertyChanged only when a value really changes. Stored observable collections or notifying
 * objects are subscribed to, so changes inside them are raised again as a change of the property
 * that holds them; Dispose removes these subscriptions. A flag suppresses notifications while
 * given code runs. The connected subclass forwards each property change of its connection
 * controller as its own.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Specialized;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;

namespace Brasatra.RMS.App.Client.ViewModel.Base
{
    public abstract class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Guards the subscription swap in SetValue and the reverse lookups in the inner change
        /// handlers.
        /// </summary>
        private readonly object _syncRoot = new();
        private readonly Dictionary<string, object> _valuesDictionary = [];
        private bool _disablePropertyChanged = false;

        public virtual void Dispose()
        {
            foreach (object value in _valuesDictionary.Values)
            {
                if (value is INotifyCollectionChanged observableCollection)
                {
                    observableCollection.CollectionChanged -= InnerCollectionChanged;
                }
                else
                if (value is INotifyPropertyChanged observableEntity)
                {
                    observableEntity.PropertyChanged -= InnerPropertyChanged;
                }
            }
        }

        protected void SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            T actualValue = GetValue<T>(propertyName);

            // The ContainsKey test lets a first assignment of a default value, such as null or 0,
            // still be stored and raise a notification.
            if (_valuesDictionary.ContainsKey(propertyName) && EqualityComparer<T>.Default.Equals(actualValue, value))
                return;

            lock (_syncRoot)
            {
                // Unsubscribes the previous value before replacing it, so the old collection or
                // object stops raising notifications for this property.
                if (_valuesDictionary.ContainsKey(propertyName) && _valuesDictionary[propertyName] is INotifyCollectionChanged observableCollection)
                {
                    observableCollection.CollectionChanged -= InnerCollectionChanged;
                }
                else
                if (_valuesDictionary.ContainsKey(propertyName) && _valuesDictionary[propertyName] is INotifyPropertyChanged observableEntity)
                {
                    observableEntity.PropertyChanged -= InnerPropertyChanged;
                }

                _valuesDictionary[propertyName] = value;

                // A value that is both a collection and a notifying object gets only the
                // collection subscription, matching the branch order used when unsubscribing.
                if (value is INotifyCollectionChanged newObservableCollection)
                {
                    newObservableCollection.CollectionChanged += InnerCollectionChanged;
                }
                else
                if (value is INotifyPropertyChanged newObservableEntity)
                {
                    newObservableEntity.PropertyChanged += InnerPropertyChanged;
                }
            }
            OnPropertyChanged(propertyName);
        }

        protected T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (_valuesDictionary.TryGetValue(propertyName, out object value))
            {
                // A stored null returns default(T). A stored value of an unrelated type makes the
                // cast throw InvalidCastException.
                return value != null ? (T)value : default;
            }

            return default;
        }

        protected void ExecuteWithoutEventRaising(Action execution)
        {
            try
            {
                // The flag is a single bool rather than a count, so a nested call sets it back to
                // false when its own execution ends.
                _disablePropertyChanged = true;
                execution();
            }
            finally
            {
                _disablePropertyChanged = false;
            }
        }

        protected async Task ExecuteWithoutEventRaising(Func<Task> execution)
        {
            try
            {
                // The flag stays set across every await, so changes made by other code during that
                // time are not raised either.
                _disablePropertyChanged = true;
                await execution();
            }
            finally
            {
                _disablePropertyChanged = false;
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (_disablePropertyChanged)
                return;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void InnerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (_syncRoot)
            {
                // Finds by reference the property whose stored value is the sender. Only the first
                // match is raised, so a collection stored under two names notifies just one of
                // them.
                KeyValuePair<string, object> pair = _valuesDictionary.FirstOrDefault(kvp => kvp.Value == sender);

                // A default pair means no stored value matched, so nothing is raised.
                if (!pair.Equals(default(KeyValuePair<string, object>)))
                {
                    OnPropertyChanged(pair.Key);
                }
            }
        }

        private void InnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (_syncRoot)
            {
                KeyValuePair<string, object> pair = _valuesDictionary.FirstOrDefault(kvp => kvp.Value == sender);

                if (!pair.Equals(default(KeyValuePair<string, object>)))
                {
                    OnPropertyChanged(pair.Key);
                }
            }
        }

    }

    public abstract class BaseViewModelConnected : BaseViewModel
    {

        public BaseViewModelConnected(ConnectionIndicatorViewModel connectionController)
        {
            ConnectionController = connectionController;
            // The controller holds a reference to this view model through the handler until
            // Dispose removes it.
            ConnectionController.PropertyChanged += ConnectionChanged;
        }

        public ConnectionIndicatorViewModel ConnectionController { get; }

        /// <summary>
        /// True when the controller has no soft AP, or when it has one and is connected to its
        /// SSID.
        /// </summary>
        public bool IsConnectable => !ConnectionController.HasSoftAp || ConnectionController.IsConnectedToSoftApSsid;


        public override void Dispose()
        {
            base.Dispose();
            if (ConnectionController != null)
            {
                ConnectionController.PropertyChanged -= ConnectionChanged;
            }
        }

        private void ConnectionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raises the controller's property name unchanged. Because it goes through
            // OnPropertyChanged, it is also suppressed inside ExecuteWithoutEventRaising.
            OnPropertyChanged(e.PropertyName);
        }
    }

    /// <summary>
    /// Dummy for generic ViewModels, which are not used.
    /// </summary>
    public sealed class VoidViewModel : BaseViewModel;

}
