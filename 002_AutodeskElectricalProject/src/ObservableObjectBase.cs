/*
 * Base class that raises INotifyPropertyChanged events for view models. Each Notify overload fires
 * PropertyChanged for one property name or for a set of names, and does nothing when no handler is
 * attached.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Autodesk.Electrical.Project
{
    public class ObservableObjectBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Raises one event per name in collection order. An empty collection raises nothing.
        /// </summary>
        protected void Notify(ICollection<string> props)
        {
            if (PropertyChanged != null)
            {
                foreach (var prop in props)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(prop));
                }
            }
        }

    }
}
