/*
 * Holds the state every bookmark editor shares: an identifier, an example text and a length limit,
 * each raising PropertyChanged when set. Setting BookmarkID or ExampleText reruns the virtual
 * Validate, so a subclass override decides IsValid after each such edit. Validate also replaces an
 * empty identifier with a fresh GUID, so once validation has run the identifier is not left empty.
 * Subclasses supply ToXml to serialize themselves.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    /// <summary>
    ///     View model class for all controls managing a single bookmark
    /// </summary>
    public abstract class BookmarkEditorViewModel : INotifyPropertyChanged
    {
        private int _maxBookmarkNameLength = 40;
        private string _exampleText = string.Empty;

        private string _bookmarkID;
        private StatusPaneViewModel _statusPane;
        protected bool _isValid;

        public abstract XElement ToXml();

        public bool IsDebugMode => false;

        public int MaxBookmarkNameLength
        {
            get { return _maxBookmarkNameLength; }
            set
            {
                _maxBookmarkNameLength = value;
                NotifyPropertyChanged(nameof(MaxBookmarkNameLength));
            }
        }

        public string BookmarkID
        {
            get { return _bookmarkID; }
            set
            {
                if (_bookmarkID != value)
                {
                    // Null is stored as empty. Assigning null or empty then reaches Validate,
                    // which swaps in a generated GUID.
                    _bookmarkID = value ?? string.Empty;
                    NotifyPropertyChanged(nameof(BookmarkID));
                    Validate();
                }
            }
        }

        /// <summary>
        /// Defaults to the example text; subclasses may override it to name the bookmark
        /// differently.
        /// </summary>
        public virtual string BookmarkName => ExampleText;

        public StatusPaneViewModel StatusPane
        {
            get { return _statusPane; }
            set
            {
                _statusPane = value;
                NotifyPropertyChanged(nameof(StatusPane));
            }
        }

        public string ExampleText
        {
            get { return _exampleText; }
            set
            {
                _exampleText = value ?? string.Empty;
                NotifyPropertyChanged(nameof(ExampleText));
                NotifyPropertyChanged(nameof(BookmarkName));
                Validate();
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                NotifyPropertyChanged(nameof(IsValid));
            }
        }

        public virtual void Clear()
        {
            // Because the BookmarkID setter validates, this leaves a newly generated GUID rather
            // than an empty identifier.
            BookmarkID = string.Empty;
            ExampleText = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        protected virtual bool Validate()
        {
            if (string.IsNullOrEmpty(BookmarkID))
            {
                // Assigning through the property re-enters this method once via the setter; on
                // that inner call the ID is no longer empty, so the recursion stops. The "N"
                // format gives 32 hex digits without dashes, within the default limit of 40.
                BookmarkID = System.Guid.NewGuid().ToString("N");
            }

            return IsValid = !string.IsNullOrEmpty(ExampleText) && !string.IsNullOrEmpty(BookmarkID) &&
                             BookmarkID.Length <= MaxBookmarkNameLength;
        }
    }
}
