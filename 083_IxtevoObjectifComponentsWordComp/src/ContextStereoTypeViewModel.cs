/*
 * Bindable holder for a context stereotype name and a document kind; each setter stores an empty
 * string in place of null and raises PropertyChanged with the property's name.
 */
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    public class ContextStereoTypeViewModel : INotifyPropertyChanged
    {
        private string _contextStereoTypeName = string.Empty;

        private string _documentKind = string.Empty;

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }

            set
            {
                _contextStereoTypeName = value ?? string.Empty;
                NotifyPropertyChanged(nameof(ContextStereoTypeName));
            }
        }

        public string DocumentKind
        {
            get { return _documentKind; }

            set
            {
                _documentKind = value ?? string.Empty;
                NotifyPropertyChanged(nameof(DocumentKind));
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string property)
        {
            // The null-conditional call skips raising the event when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
