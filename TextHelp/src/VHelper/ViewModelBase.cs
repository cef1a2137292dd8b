using System;
using System.ComponentModel;

namespace VHelper
{
    /// <summary>
    /// Base of the view models; its properties raise PropertyChanged through MutateVerbose.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected Action<PropertyChangedEventArgs> RaisePropertyChanged()
        {
            return args => PropertyChanged?.Invoke(this, args);
        }
    }
}
