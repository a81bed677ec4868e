/*
 * View model for a document referenced by a view-group item, filled from a
 * ViewGroupItemReferencedDocumentViewData through CopyFromViewData. Its setters raise
 * property-changed events only when a value actually changes. They also keep the current
 * element-state child linked back to this instance as its parent. GetObservedEntityIds reports the
 * document, stereotype and locking user ids that the framework should watch. The
 * IDocumentLockedByUserView members are LockedByUser and CurrentUserIsAdminForDocument.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{

    /// <summary>
    /// Represents a Document that is referenced by a ViewGroupItem.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedDocumentViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic |
                              SupportedExtendedViewModelCommandKind.Generic |
                              SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ViewGroupItemReferencedDocumentViewModel : ViewModel, IDocumentLockedByUserView
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The old value is kept so the notification can compare entity ids ignoring
                // version. A change only in version updates the field without raising an event,
                // while going from null to an id always raises one.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if (((oldValue == null) && (_stereoTypeId != null)) ||
                    ((oldValue != null) && !(oldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private CurrentElementStateViewModel _currentElementStateView;

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            // The setter is private, so this child is replaced only through CopyFromViewData or
            // AddChild.
            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        // The new element-state view is parented to this instance before listeners
                        // hear of the change.
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupItemReferencedDocumentViewModel" /> class.
        /// </summary>
        public ViewGroupItemReferencedDocumentViewModel()
        {
        }

        protected override List<ViewModel> GetChildren()
        {
            // The element-state view is appended to the base children so the framework treats it
            // as part of this view model's tree.
            List<ViewModel> childViewModels = base.GetChildren();

            childViewModels.Add(_currentElementStateView);

            return childViewModels;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // A child arriving under the CurrentElementStateView name is stored directly in the
            // field. This bypasses the setter, so no property-changed event is raised here.
            if (propertyName == nameof(CurrentElementStateView))
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set for every added child, whether it is the element-state view
            // or one handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast assumes the view data is the type named in the ViewModel attribute.
            var viewGroupItemReferencedDocumentViewData = (ViewGroupItemReferencedDocumentViewData)viewData;
            Name = viewGroupItemReferencedDocumentViewData.Name;
            StereoTypeName = viewGroupItemReferencedDocumentViewData.StereoTypeName;
            StereoTypeId = viewGroupItemReferencedDocumentViewData.StereoTypeId;
            StereoTypeHierarchy = viewGroupItemReferencedDocumentViewData.StereoTypeHierarchy;
            LockedByUser = viewGroupItemReferencedDocumentViewData.LockedByUser;
            CurrentUserIsAdminForDocument = viewGroupItemReferencedDocumentViewData.CurrentUserIsAdminForDocument;
            // The factory is asked to get or create the element-state view model for the nested
            // data. When there is no nested data, the child is cleared to null.
            CurrentElementStateView = viewGroupItemReferencedDocumentViewData.CurrentElementStateView != null ?
                ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, viewGroupItemReferencedDocumentViewData.CurrentElementStateView) : null;
        }

        /// <summary>
        /// Yields between zero and three ids, skipping any that are null. For example, an unlocked
        /// document with a stereotype yields its own id and the stereotype id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (LockedByUser != null)

            {
                yield return LockedByUser;
            }
        }

        private EntityId _lockedByUser;

        public EntityId LockedByUser
        {
            get { return _lockedByUser; }
            // Uses the same version-ignoring comparison as StereoTypeId, so locking or unlocking
            // by a different user raises the change event.
            internal set
            {
                EntityId oldValue = _lockedByUser;
                _lockedByUser = value;

                if (((oldValue == null) && (_lockedByUser != null)) ||
                    ((oldValue != null) && !(oldValue.EqualsIgnoreVersion(_lockedByUser))))
                {
                    FirePropertyChanged(nameof(LockedByUser));
                }
            }
        }

        private bool _currentUserIsAdminForDocument;

        public bool CurrentUserIsAdminForDocument
        {
            get { return _currentUserIsAdminForDocument; }
            // The event fires only when the flag flips.
            internal set
            {
                if (_currentUserIsAdminForDocument != value)
                {
                    _currentUserIsAdminForDocument = value;
                    FirePropertyChanged(nameof(CurrentUserIsAdminForDocument));
                }
            }
        }

    }
}
