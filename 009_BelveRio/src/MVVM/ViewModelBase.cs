using System;
using System.Collections.Generic;
using System.ComponentModel; 
using System.Runtime.CompilerServices;

namespace BelveRio.MVVM
{
    /// <summary>
    /// Base class for view models that raise PropertyChanged and get navigation callbacks.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    { 

        #region Properties (public events)
        /// <summary>
        /// Action to perform when this view model is Activated.
        /// </summary>
        public EventHandler<object> OnNavigatedToHandler;

        /// <summary>
        /// Action to perform when this view model gets its position changed
        /// </summary>
        public EventHandler<object> OnNavigatedFromHandler;

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region methods

        /// <summary>
        /// Optional handler on property changed 
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(
            [CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(
                this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To set new value and fire the event on property change 
        /// </summary>
        /// <typeparam name="T">The parameter type</typeparam>
        /// <param name="storage">The storage variable of this type</param>
        /// <param name="value">The value to be added or changed</param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected virtual bool Set<T>(ref T storage, T value,
            [CallerMemberName] string propertyName = "")
        {
            // No event is raised when the value is equal under EqualityComparer<T>.Default; for
            // reference types without Equals overrides this means the same instance.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;

            // The value is stored before the event is raised, so handlers read the new value.
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Executed when the navigation event is fired (To Active).
        /// </summary>
        /// <param name="param">Optional params object</param>
        public virtual void OnNavigatedTo(object param)
        {
            // Overrides should call the base so that the assigned handler still runs.
            OnNavigatedToHandler?.Invoke(this, param);
        }

        /// <summary>
        ///  To implement when navigate from this view. 
        /// </summary>
        public virtual void OnNavigatedFrom(object param)
        {
            OnNavigatedFromHandler?.Invoke(this, param);
        }

        /// <summary>
        /// Empty hook for derived view models to override.
        /// </summary>
        public virtual void Loaded(object param)
        {
        }

        #endregion
    }
}
