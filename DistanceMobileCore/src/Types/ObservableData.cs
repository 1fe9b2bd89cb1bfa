using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DistanceMobileCore.Types
{
    /// <summary>
    /// Base of the bindable data objects: each property setter goes through SetField, which raises
    /// PropertyChanging before and PropertyChanged after a real change.
    /// </summary>
    public class ObservableData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event ObservablePropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Stores value and notifies when it differs from the field. With raiseChanging false only
        /// PropertyChanged is raised. Returns whether the value changed.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, bool raiseChanging = true, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            if (raiseChanging)
                PropertyChanging?.Invoke(this, new ObservablePropertyChangingEventArgs(propertyName, field, value));

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A shallow copy; the copy starts with no event subscribers. Subclasses holding nested
        /// objects clone those themselves.
        /// </summary>
        public virtual object Clone()
        {
            var copy = (ObservableData)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.PropertyChanging = null;
            return copy;
        }
    }

    public class ObservablePropertyChangingEventArgs : PropertyChangingEventArgs
    {
        public ObservablePropertyChangingEventArgs(string propertyName, object oldValue, object newValue)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
