/*
 * Backs a dialog for picking one project group. CopyFromViewData fills a read-only list of child
 * view models from the view data and records a preloaded entity id. The same list is exposed
 * through a composite list for a tree display. SelectedElement works through the children's
 * IsSelected flags. SelectionIsValid checks the selected child against an optional set of allowed
 * view model types and an optional required access kind. Within this class, SelectionIsValid
 * raises a change notification only from ForceValidityCheck, so callers invoke that after changing
 * the selection or the rules.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SelectProjectGroupDialogData))]
    public class SelectProjectGroupDialogModel : ViewModel
    {
        #region Properties - Observed ids

        /// <summary>
        /// Backing field for the preloaded id; its setter compares ids while ignoring their
        /// version.
        /// </summary>
        EntityId _preloadedEntityId;
        /// <summary>Gets or sets the observed id.</summary>
        public EntityId PreloadedEntityId
        {
            get
            {
                return _preloadedEntityId;
            }
            internal set
            {
                EntityId oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                // Notifies when the id goes from null to a value, or when the old id differs from
                // the new one other than by version. Assigning the same id with another version
                // stores it without a notification.
                if ((oldValue == null && _preloadedEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId)))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }
        #endregion

        #region Project Groups
        /// <summary>
        /// Children under "ProjectGroups" land here. ProjectGroups only wraps this list, so it
        /// changes only through AddChild or CopyFromViewData.
        /// </summary>
        ViewModelCollection<ViewModel> _projectGroups = new ViewModelCollection<ViewModel>();
        public ReadOnlyObservableCollection<ViewModel> ProjectGroups { get; private set; }
        #endregion

        /// <summary>
        /// Sort criterion for the tree, defaulting to Name; this class only stores it and notifies
        /// on change.
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        #region Construction & Destruction

        public SelectProjectGroupDialogModel()
        {
            // The wrapper must exist before InitSubElements, which adds ProjectGroups to the
            // composite list; the reverse order would add a null list.
            ProjectGroups = new ReadOnlyObservableCollection<ViewModel>(_projectGroups);
            InitSubElements();
        }
        #endregion

        #region Children
        /// <summary>
        /// Appends the project groups to the base children, so any walk over children through this
        /// override includes them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.AddRange(_projectGroups.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// A child registered under "ProjectGroups" goes into the group list and any other name
        /// goes to the base class. In both cases this model becomes the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ProjectGroups":
                    _projectGroups.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework hands over any other view data
            // type.
            SelectProjectGroupDialogData data = (SelectProjectGroupDialogData)viewData;

            #region Copy members
            PreloadedEntityId = data.PreloadedEntityId;
            // Rebuilds the group list from the view data collection, passing this model as the
            // owner of the created children.
            _projectGroups.CopyFromViewDataCollection(this, data.ProjectGroups);
            #endregion
        }

        /// <summary>
        /// Yields between zero and two ids, skipping whichever of the own id and the preloaded id
        /// is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }
        }

        #region SubElements

        /// <summary>
        /// Built once in the constructor and never replaced, so bindings to SubElements stay valid.
        /// </summary>
        ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements { get { return _subElements; } }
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

        /// <summary>
        /// The composite list holds only ProjectGroups; it is filled before it is published to the
        /// field.
        /// </summary>
        void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();
            subElements.AddList(ProjectGroups);
            _subElements = subElements;
        }
        /// <summary>
        /// Getter returns the first selected child or null. Setter deselects every currently
        /// selected child, then selects value; null clears the selection. The notification fires
        /// even when nothing changed.
        /// </summary>
        public ViewModel SelectedElement
        {
            get { return GetSelectedChildren().FirstOrDefault(); }
            set
            {
                foreach (ViewModel child in this.GetSelectedChildren())
                {
                    child.IsSelected = false;
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }
                FirePropertyChanged("SelectedElement");
            }
        }
        #endregion

        #region IsResetDisabled
        /// <summary>
        /// Flag that is only stored and notified here; nothing in this class reads it.
        /// </summary>
        bool _IsResetDisabled;
        public bool IsResetDisabled
        {
            get { return _IsResetDisabled; }
            set
            {
                if (_IsResetDisabled != value)
                {
                    _IsResetDisabled = value;
                    FirePropertyChanged("IsResetDisabled");
                }
            }
        }
        #endregion


        #region Geänderte Auswahl in 4.7

        /// <summary>
        /// Turned on by the first type that resolves through the factory and never reset here. Once
        /// it is on, only types in _validViewModelTypes pass SelectionIsValid.
        /// </summary>
        bool ValidateViewModelType { get; set; }

        /// <summary>
        /// Exact runtime types accepted by SelectionIsValid; the set ignores duplicate adds.
        /// </summary>
        HashSet<Type> _validViewModelTypes = new HashSet<Type>();

        /// <summary>
        /// Accepts the type only when the factory can resolve its full name, and stores the given
        /// type itself. An unresolvable type is ignored silently and does not turn type validation
        /// on.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            Type viewModelTypeResult;
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out viewModelTypeResult))
            {
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }

                this.ValidateViewModelType = true;
            }
            return;
        }

        /// <summary>
        /// Same rule as AddValidViewModelType, but starting from a full name and storing the type
        /// the factory resolves. A null name throws, and an unknown name is ignored.
        /// </summary>
        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            Type viewModelType;
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out viewModelType))
            {
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);
                }

                this.ValidateViewModelType = true;
            }
            return;
        }

        /// <summary>
        /// Returns false with no selection, otherwise true unless a check fails. For example, with
        /// allowed types {A} and a selected child of type B, or of a subclass of A, the GetType
        /// comparison fails and the result is false.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                bool returnValue = false;

                if (this.SelectedElement != null)
                {
                    returnValue = true;

                    if (ValidateViewModelType && !_validViewModelTypes.Contains(SelectedElement.GetType()))
                    {
                        return false;
                    }
                    // Skipped while RequiredAccessKind is None. Otherwise the selected child's
                    // EntityId must report the kind, compared by equality or by equal-or-greater
                    // depending on RequiredAccessKindCheckEqual.
                    if (_requiredAccessKind != AccessKind.None && !(this.SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual)))
                    {
                        return false;
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Lets callers re-evaluate SelectionIsValid bindings after a selection, type set or access
        /// rule changes.
        /// </summary>
        public void ForceValidityCheck()
        {
            this.FirePropertyChanged("SelectionIsValid");
        }

        /// <summary>
        /// None disables the access check in SelectionIsValid.
        /// </summary>
        AccessKind _requiredAccessKind = AccessKind.None;

        /// <summary>
        /// Gets or sets the required access kind (default is None)
        /// </summary>
        public AccessKind RequiredAccessKind
        {
            get { return _requiredAccessKind; }

            set
            {
                if (_requiredAccessKind != value)
                {
                    _requiredAccessKind = value; this.FirePropertyChanged("RequiredAccessKind");
                }
            }
        }
        /// <summary>
        /// Defaults to false, which selects the equal-or-greater comparison.
        /// </summary>
        bool _requiredAccessKindCheckEqual;

        /// <summary>
        /// Gets or sets whether the check of the required access kind uses Equality as comparer. If false, a check via Equal or GreaterThan
        /// will be used. (Not supported for the Low level kinds, since the Deprecated state and the Delete state are in oppsosite order there.)
        /// </summary>
        public bool RequiredAccessKindCheckEqual
        {
            get { return _requiredAccessKindCheckEqual; }
            set
            {
                if (_requiredAccessKindCheckEqual != value)
                {
                    _requiredAccessKindCheckEqual = value;
                    FirePropertyChanged("RequiredAccessKindCheckEqual");
                }
            }
        }

        /// <summary>
        /// Sets both values through their properties, so each one notifies only if it actually
        /// changes.
        /// </summary>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

        #endregion

    }
}
