/*
 * Base for bindable view models. SetProperty stores a value and raises PropertyChanged only when
 * Object.Equals says it differs. For example, storing 5 over 5 returns false and raises nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Autodesk.MigrationAssistant.ViewModel
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Object.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
