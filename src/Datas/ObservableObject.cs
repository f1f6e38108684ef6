/*
 * Serves as a base for bindable data: derived setters call SetProperty, which stores the value and
 * raises PropertyChanged named after the calling property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TextExp.Datas
{
    /// <summary>
    /// データバインド用基底
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        protected void SetProperty<T>(ref T property, T value, [CallerMemberName] string propertyName = null)
        {
            // There is no equality check, so every assignment notifies, even when the value is
            // unchanged.
            property = value;

            OnPropertyChanged(propertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
