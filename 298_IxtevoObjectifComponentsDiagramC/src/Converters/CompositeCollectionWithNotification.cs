using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// Keeps the flat list of a <see cref="CompositeCollectionListWrapper"/> in sync with the contents of a composite collection.
    /// </summary>
    public class CompositeCollectionWithNotification
    {
        private CompositeCollectionListWrapper _l;
        private CompositeCollection _c;
        private IComparer _sortCriterion;
        public NotifyCollectionChangedEventHandler _del;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeCollectionWithNotification"/> class.
        /// </summary>
        public CompositeCollectionWithNotification(CompositeCollection c, IComparer sortCriterion, CompositeCollectionListWrapper l)
        {
            _l = l;
            _c = c;
            _sortCriterion = sortCriterion;
            _del += OnContainerCollectionChanged;
            // ContainedCollectionChanged is not public on CompositeCollection, so the handler is
            // attached through reflection. The call fails at runtime if that event cannot be
            // found.
            typeof(CompositeCollection).GetEvent("ContainedCollectionChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetAddMethod(true).Invoke(_c, new object[] { _del });
            UpdateList();

        }

        /// <summary>
        /// Called when [container collection changed].
        /// </summary>
        public void OnContainerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change, whatever its kind, triggers a full rebuild of the list.
            UpdateList();
        }

        /// <summary>
        /// Updates the list.
        /// </summary>
        private void UpdateList()
        {
            // Clear and re-add raise one Reset plus one Add per item, so bound views see the whole
            // list rebuilt.
            _l.Clear();
            foreach (object item in _c)
            {
                // Every entry of the composite collection must be a CollectionContainer, otherwise
                // the cast throws.
                foreach (var innerItem in ((CollectionContainer)item).Collection)
                {
                    _l.Add(innerItem);
                }
            }

            if (_sortCriterion != null)
            {
                // The sort runs in place through an IList adapter, so it changes the order of the
                // observable list's own items.
                ArrayList.Adapter(_l).Sort(_sortCriterion);
            }
        }
    }
}
