using System.ComponentModel;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    /// <summary>
    /// Bindable text of status messages, where null is stored as an empty string and each set
    /// raises PropertyChanged for Messages.
    /// </summary>
    public class StatusPaneViewModel : INotifyPropertyChanged
    {
        private string _messages = string.Empty;

        public string Messages
        {
            get { return _messages; }

            set
            {
                _messages = value ?? string.Empty;
                NotifyPropertyChanged(nameof(Messages));
            }
        }
        
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
