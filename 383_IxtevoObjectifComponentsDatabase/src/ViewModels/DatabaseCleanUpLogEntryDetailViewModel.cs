/*
 * Holds one raw log message and its display form. LocalizeMessage runs Message through
 * GetLocalizedErrorMessage, so keys starting with "_MESSAGE_" are translated and other text is
 * copied as is.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Extensions;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels
{
    public class DatabaseCleanUpLogEntryDetailViewModel : ViewModelBase
    {
        private string _localizedMessage;
        private string _message;

        public string LocalizedMessage
        {
            get { return _localizedMessage; }
            set
            {
                if(_localizedMessage == value)
                {
                    return;
                }
                _localizedMessage = value;
                FirePropertyChanged("LocalizedMessage");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if(_message == value)
                {
                    return;
                }
                _message = value;
                FirePropertyChanged("Message");
            }
        }

        public void LocalizeMessage()
        {
            // A null Message is fine here, because the extension method returns null for it.
            LocalizedMessage = Message.GetLocalizedErrorMessage();
        }
    }
}
