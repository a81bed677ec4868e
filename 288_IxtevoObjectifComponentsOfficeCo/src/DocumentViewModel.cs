/*
 * Keeps one document node's client-side state in step with a DocumentViewData and exposes it for
 * binding with change notifications. CopyFromViewData pulls scalar values and child collections
 * from the view data, while AddChild and GetChildren let the ViewModel base class attach and
 * enumerate children by property name. Child documents, child compositions and additional children
 * live in private mutable collections, are published through read-only wrappers, and are merged in
 * that order into SubElements. Setters raise PropertyChanged only on a real change, and EntityId
 * values count as equal when they differ only in version.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    /// <summary>
    /// The view data type named here must match the cast in CopyFromViewData, which throws
    /// InvalidCastException for any other ViewData type.
    /// </summary>
    [ViewModel(typeof (DocumentViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Dynamic | 
        SupportedExtendedViewModelCommandKind.Generic |
        SupportedExtendedViewModelCommandKind.GenericDynamic |
        SupportedExtendedViewModelCommandKind.Extended)]
    public class DocumentViewModel : ViewModel, IDocumentLockedByUserView
    {
        /// <summary>
        /// Only this class changes these backing collections; outside code sees them through the
        /// read-only wrappers built in the constructor.
        /// </summary>
        private readonly ViewModelCollection<DocumentCompositionViewModel> _childDocumentCompositions =
            new ViewModelCollection<DocumentCompositionViewModel>();

        private readonly ViewModelCollection<DocumentViewModel> _childDocuments = new ViewModelCollection<DocumentViewModel>();

        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private ObservableCompositeList _subElements;

        private long _position;

        private EntityId _elementPositionId;

        private EntityId _lockedByUser;

        private string _stereoTypeHierarchy;
        /// <summary>
        /// Position is the default ordering until a caller sets SubElementsSortCriteria.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        private CurrentElementStateViewModel _currentElementStateView;
        private bool _currentUserIsAdminForDocument;
        private bool _isExpanded;
        /// <summary>
        /// Filled only from view data or through AddChild; unlike child documents there is no
        /// public create or remove method for it.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private System.Nullable<System.Guid> _documentTemplateUid;

        #region Constructors

        /// <remarks>
        /// Do not remove this constructor! It is used by the ViewModelCollection.
        /// </remarks>
        public DocumentViewModel()
        {
            // The wrappers must exist before InitSubElements runs, because it reads these
            // properties; moving that call first would hand null lists to AddList.
            ChildDocuments = new ReadOnlyObservableCollection<DocumentViewModel>(_childDocuments);
            ChildDocumentCompositions = new ReadOnlyObservableCollection<DocumentCompositionViewModel>(_childDocumentCompositions);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            InitSubElements();
        }

        #endregion

        private void InitSubElements()
        {
            // ReadOnlyObservableCollection is a live view, so later adds and removes on the
            // backing collections show through the lists joined here without rebuilding the
            // composite.
            var val = new ObservableCompositeList();
            val.AddList(ChildDocuments);
            val.AddList(ChildDocumentCompositions);
            val.AddList(AdditionalChildren);
            _subElements = val;
        }

        #region Properties

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Unlike most properties here, this setter is public, so the view can change the ordering
        /// directly.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The field is stored before the check, so a newer version of the same id replaces
                // the old one silently. Example: old null, new X raises the event; old X at
                // version 1, new X at version 2 stores the value but raises nothing.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Scalar values are copied first, then the child collections, the state view and the
            // additional children, each collection being synchronised with this view model as
            // owner.
            var viewData2 = (DocumentViewData) viewData;
            Name = viewData2.Name;
            StereoTypeName = viewData2.StereoTypeName;
            StereoTypeId = viewData2.StereoTypeId;
            Position = viewData2.Position;
            ElementPositionId = viewData2.ElementPositionId;
            LockedByUser = viewData2.LockedByUser;
            StereoTypeHierarchy = viewData2.StereoTypeHierarchy;
            CurrentUserIsAdminForDocument = viewData2.CurrentUserIsAdminForDocument;
            DocumentTemplateUid = viewData2.DocumentTemplateUid;
            _childDocuments.CopyFromViewDataCollection(this, viewData2.ChildDocuments);
            _childDocumentCompositions.CopyFromViewDataCollection(this, viewData2.ChildDocumentCompositions);
            // A missing state view in the view data clears the property; otherwise the factory
            // returns an existing or new CurrentElementStateViewModel for it.
            CurrentElementStateView = viewData2.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, viewData2.CurrentElementStateView) : null;
            _additionalChildren.CopyFromViewDataCollection(this, viewData2.AdditionalChildren);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Each non-null id among these four is yielded, in this order; for example an unlocked
            // document with no stereotype yields only EntityId and ElementPositionId.
            if (EntityId != null) yield return EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (ElementPositionId != null) yield return ElementPositionId;
            if (LockedByUser != null) yield return LockedByUser;
        }

        #region child documents and document compositions

        public ReadOnlyObservableCollection<DocumentCompositionViewModel> ChildDocumentCompositions { get; private set; }

        protected override List<ViewModel> GetChildren()
        {
            // Children are appended to whatever the base class reports, in the order documents,
            // compositions, state view, additional children.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_childDocuments.Cast<ViewModel>());
            children.AddRange(_childDocumentCompositions.Cast<ViewModel>());
            children.Add(_currentElementStateView);
            children.AddRange(_additionalChildren.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name picks the target collection or field; names not handled here go to
            // the base class.
            switch (propertyName)
            {
                case "ChildDocuments":
                    _childDocuments.Add((DocumentViewModel) childViewModel);
                    break;
                case "ChildDocumentCompositions":
                    _childDocumentCompositions.Add((DocumentCompositionViewModel) childViewModel);
                    break;
                case "CurrentElementStateView":
                    // Writing the field directly skips the property setter, so no PropertyChanged
                    // is raised for this assignment.
                    _currentElementStateView = (CurrentElementStateViewModel) childViewModel;
                    break;
                case "AdditionalChildren":
                    _additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent link is set on every path, including the one handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region specific methods and properties

        #region child documents

        public ReadOnlyObservableCollection<DocumentViewModel> ChildDocuments { get; private set; }

        public DocumentViewModel CreateItemInChildDocuments(bool localInitialization)
        {
            DocumentViewModel documentViewModel;
            // With local initialization the child is built here and initialised with this
            // document's EntityId and this view model as context; otherwise ViewModelService
            // creates it. In both cases it is then added with this as owner.
            if (localInitialization)
            {
                documentViewModel = new DocumentViewModel();
                documentViewModel.InitNew(EntityId, this);
            }
            else
            {
                documentViewModel = ViewModelService.InitViewModel<DocumentViewModel>(this, 0, null);
            }
            _childDocuments.Add(this, documentViewModel);
            return documentViewModel;
        }

        public void RemoveItemFromChildDocuments(DocumentViewModel item)
        {
            // Removes only from the backing list; the read-only wrapper and SubElements reflect
            // the removal through it.
            _childDocuments.Remove(item);
        }

        #endregion

        public long Position
        {
            get { return _position; }
            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            internal set
            {
                EntityId oldValue = _elementPositionId;
                _elementPositionId = value;
                // Same change test as StereoTypeId: going from null to an id raises the event, and
                // a version-only difference is stored without one.
                if ((oldValue == null && _elementPositionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        public EntityId LockedByUser
        {
            get { return _lockedByUser; }
            internal set
            {
                EntityId oldValue = _lockedByUser;
                _lockedByUser = value;
                // Same version-insensitive test, so re-locking by the same user under a newer
                // entity version raises no event.
                if ((oldValue == null && _lockedByUser != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_lockedByUser)))
                {
                    FirePropertyChanged("LockedByUser");
                }
            }
        }

        public void ResetLockedByUser()
        {
            // Goes through the property setter so the change test runs.
            LockedByUser = null;
        }

        public void SetLockedByUser(EntityId databaseUserId)
        {
            // Public entry point for the internal setter; passing null has the same effect as
            // ResetLockedByUser.
            LockedByUser = databaseUserId;
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            private set
            {
                // The comparison is by reference; a different instance of the state view always
                // replaces the old one and raises the event.
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        // Only a non-null view gets its parent set; clearing the property leaves
                        // the old view's parent link untouched.
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }

        public bool CurrentUserIsAdminForDocument
        {
            get { return _currentUserIsAdminForDocument; }
            internal set
            {
                if (_currentUserIsAdminForDocument != value)
                {
                    _currentUserIsAdminForDocument = value;
                    FirePropertyChanged("CurrentUserIsAdminForDocument");
                }
            }
        }

        /// <summary>
        /// Not copied from view data, so this flag is set only from the client side.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value) return;
                _isExpanded = value;
                FirePropertyChanged("IsExpanded");
            }
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        public System.Guid? DocumentTemplateUid
        {
            get { return _documentTemplateUid; }
            internal set
            {
                System.Nullable<System.Guid> oldValue = _documentTemplateUid;
                var newValue = value;
                // Unlike the EntityId setters, the field is written only when the value changes.
                // Example: null to G raises the event, G to G does nothing, and G to null raises
                // it again.
                if (oldValue.HasValue != newValue.HasValue || (oldValue.HasValue && oldValue.GetValueOrDefault() != newValue.GetValueOrDefault()))
                {
                    _documentTemplateUid = value;
                    FirePropertyChanged("DocumentTemplateUid");
                }
            }
        }

        #endregion
    }
}
