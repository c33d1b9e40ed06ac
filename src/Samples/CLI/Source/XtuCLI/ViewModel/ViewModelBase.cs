using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace XtuCLI.ViewModel
{
    /// <summary>
    /// Base view model
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until the first close request.
        /// </summary>
        private bool? closeWindowFlag;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Flag the CloseWindow view model 
        /// </summary>
        public bool? CloseWindowFlag
        {
            get { return closeWindowFlag; }
            set
            {
                closeWindowFlag = value;
                RaisePropertyChanged("CloseWindowFlag");
            }
        }

        /// <summary>
        /// Async close window to avoid blocking
        /// </summary>
        public virtual void CloseWindow(bool? result = true)
        {
            // Queued at Background priority, so it runs after pending work of higher priority and
            // the caller is not blocked.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate ()
            {
                // Each request changes the value and so raises a notification: null becomes true,
                // true becomes false, false becomes true.
                CloseWindowFlag = CloseWindowFlag == true ? !CloseWindowFlag : true;
            });
        }

        // Explicit raise property changed for readonly properties
        internal void RaisePropertyChanged(string prop)
        {
            // Does nothing when there are no subscribers.
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
        }
    }
}
