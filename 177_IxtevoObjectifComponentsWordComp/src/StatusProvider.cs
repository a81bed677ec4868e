/*
 * Keeps a running status log in a StatusPaneViewModel and tells subscribers about each new
 * message.
 */
using Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
    public class StatusProvider {

        public delegate void StatusChangedHandler(string message);

        public event StatusChangedHandler StatusChanged;

        public StatusPaneViewModel StatusViewModel { get; set; }

        public StatusProvider ()
        {
            StatusViewModel = new StatusPaneViewModel();
        }

        public StatusProvider(StatusPaneViewModel statusModel)
        {
            this.StatusViewModel = statusModel;
        }

        /// <summary>
        /// Appends the message and a newline to Messages, then raises StatusChanged with only the
        /// new message, or skips it when nobody subscribed. ClearMessages empties the log without
        /// raising the event.
        /// </summary>
        public void AddMessage(string message)
        {
            this.StatusViewModel.Messages += (message + "\n"); 
            if (this.StatusChanged != null)
                this.StatusChanged(message);
        }

        public void ClearMessages()
        {
            this.StatusViewModel.Messages = string.Empty;
        }
    }
}
