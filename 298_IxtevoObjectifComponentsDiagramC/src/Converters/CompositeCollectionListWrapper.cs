using System.Collections.ObjectModel;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// The container class of the ObservableCollectionWithNotification objects. Ony for passing attempts.
    /// </summary>
    public class CompositeCollectionListWrapper : ObservableCollection<object>
    {
        /// <summary>
        /// This field keeps the notifier referenced for as long as the wrapper lives.
        /// </summary>
        private CompositeCollectionWithNotification _compositeCollection;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeCollectionListWrapper"/> class.
        /// </summary>
        public CompositeCollectionListWrapper(CompositeCollection c, System.Collections.IComparer sortCriterion)
        {
            // The notifier fills this list immediately and rewrites it whenever a contained
            // collection changes.
            _compositeCollection = new CompositeCollectionWithNotification(c, sortCriterion, this);
        }
    }
}
