/*
 * Backs a dialog in which one element is picked from a tree whose top level lists root activities
 * first and packages after them. Both child lists are filled from
 * SelectElementOrActivityDialogData in CopyFromViewData, which also clears any selection.
 * SelectionIsValid accepts the single selected element only if it passes up to three filters. The
 * first is a view-model type whitelist, which applies only after a type has been registered. The
 * second is a set of accepted stereotype hierarchies, and the third is a required access kind.
 * Changing a filter does not raise SelectionIsValid itself, so ForceValidityCheck is there to make
 * bound views re-read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
    {
    [ViewModel(typeof(SelectElementOrActivityDialogData))]
    public class SelectElementOrActivityDialogModel : ViewModel
        {
        /// <summary>
        /// Backing store for RootActivities. Items are added through CreateItemInRootActivities,
        /// AddChild or CopyFromViewData and are exposed read-only.
        /// </summary>
        private readonly ViewModelCollection<CoreActivityViewModel> _rootActivities = new ViewModelCollection<CoreActivityViewModel>();
        /// <summary>
        /// Built once in the constructor. It wraps the read-only views of the two child
        /// collections, so later changes to either collection show up through it.
        /// </summary>
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        /// <summary>
        /// Exact runtime types accepted when ValidateViewModelType is on. Subclasses of a
        /// registered type do not match.
        /// </summary>
        private HashSet<Type> _validViewModelTypes = new HashSet<Type>();

        public ViewModel SelectedElement
            {
            get
                {
                // Only the first selected child counts; if several are marked selected, the rest
                // are ignored here.
                return GetSelectedChildren(true).FirstOrDefault();
                }
            set
                {
                // Clears every currently selected child first, so at most the new value remains
                // selected through this setter.
                foreach (ViewModel viewModel in GetSelectedChildren(true))
                    {
                    viewModel.IsSelected = false;
                    }

                // Null simply leaves nothing selected, which makes SelectionIsValid false.
                if (value != null)
                    {
                    value.IsSelected = true;
                    }

                FirePropertyChanged("SelectedElement");
                // Validity depends entirely on the selection, so it is re-announced together with
                // it.
                FirePropertyChanged("SelectionIsValid");
                }
            }

        public bool SelectionIsValid
            {
            get
                {
                if (SelectedElement != null)
                    {
                    // The type whitelist is checked only once AddValidViewModelType or
                    // AddValidViewModelTypeByFullName has accepted a type; until then every type
                    // passes.
                    if (ValidateViewModelType && !_validViewModelTypes.Contains(SelectedElement.GetType()))
                        {
                        return false;
                        }

                    bool stereoTypeAllowed = false;
                    // A null or empty list switches the stereotype filter off and every element
                    // passes this step.
                    if (AcceptedStereotypeHierarchies != null && AcceptedStereotypeHierarchies.Count > 0)
                        {
                        // Read by reflection because ViewModel itself has no such member. An
                        // element type without a StereoTypeHierarchy property, or with a
                        // non-string or null value, fails.
                        PropertyInfo stereoTypeHierarchyProperty = SelectedElement.GetType().GetProperty("StereoTypeHierarchy");
                        if (stereoTypeHierarchyProperty == null)
                            {
                            return false;
                            }

                        var selectedStereotypeHierarchy = stereoTypeHierarchyProperty.GetValue(SelectedElement, null) as string;
                        if(selectedStereotypeHierarchy == null)
                            {
                            return false;
                            }
                        foreach (var stereoTypeHierarchy in AcceptedStereotypeHierarchies)
                            {
                            // Matches the whole hierarchy or its last '|'-separated segments. With
                            // accepted "Process": "Base|Process" and "Process" pass, while
                            // "Base|Process|Sub" and "MyProcess" fail.
                            if (selectedStereotypeHierarchy == stereoTypeHierarchy
                                || selectedStereotypeHierarchy.EndsWith("|" + stereoTypeHierarchy))
                                {
                                stereoTypeAllowed = true;
                                break;
                                }
                            }
                        }
                    else
                        {
                        stereoTypeAllowed = true;
                        }

                    if (!stereoTypeAllowed)
                        {
                        return false;
                        }


                    // AccessKind.None skips the access check. Otherwise the decision, including
                    // the exact-match flag, is left to the element's EntityId.
                    return _requiredAccessKind == AccessKind.None || SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual);
                    }
                return false;
                }
            }

        private bool ValidateViewModelType { get; set; }

        public void AddValidViewModelType(Type viewModelType)
            {
            if (viewModelType == null)
                {
                throw new ArgumentNullException("viewModelType");
                }

            Type type;
            // The type is registered only if the factory resolves its full name. Otherwise the
            // call does nothing, and type validation is not switched on.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out type))
                {
                if (!_validViewModelTypes.Contains(viewModelType))
                    {
                    _validViewModelTypes.Add(viewModelType);
                    }
                ValidateViewModelType = true;
                }
            }

        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
            {
            if (viewModelTypeFullName == null)
                {
                throw new ArgumentNullException("viewModelTypeFullName");
                }

            Type type;
            // An unresolvable name is silently ignored rather than treated as an error.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out type))
                {
                if (!_validViewModelTypes.Contains(type))
                    {
                    _validViewModelTypes.Add(type);
                    }
                ValidateViewModelType = true;
                }
            }

        /// <summary>
        /// Raises the validity notification after a filter setter, which do not raise it
        /// themselves.
        /// </summary>
        public void ForceValidityCheck()
            {
            FirePropertyChanged("SelectionIsValid");
            }

        public TreeViewSortCriteria SubElementsSortCriteria
            {
            get { return _subElementsSortCriteria; }
            set
                {
                // Notifies only on a real change.
                if (_subElementsSortCriteria != value)
                    {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                    }
                }
            }

        private void InitSubElements()
            {
            _subElements = new ObservableCompositeList();
            // Activities are added before packages, so they appear first in the combined list.
            _subElements.AddList(RootActivities);
            _subElements.AddList(Packages);
            }

        public ObservableCompositeList SubElements { get { return _subElements; } }
        private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();


        public SelectElementOrActivityDialogModel()
            {
            // The read-only wrappers must exist before InitSubElements runs, because it adds them
            // to the composite list.
            RootActivities = new ReadOnlyObservableCollection<CoreActivityViewModel>(_rootActivities);
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
            ValidateViewModelType = false;

            InitSubElements();
            }


        public ReadOnlyObservableCollection<CoreActivityViewModel> RootActivities { get; private set; }

        public CoreActivityViewModel CreateItemInRootActivities(bool localInitialization)
            {
            CoreActivityViewModel intitializedModel;

            // Local initialization builds the activity here under this model's EntityId. Otherwise
            // ViewModelService creates it with this model as context.
            if (localInitialization)
                {
                intitializedModel = new CoreActivityViewModel();
                intitializedModel.InitNew(EntityId, this);
                }
            else
                {
                intitializedModel = ViewModelService.InitViewModel<CoreActivityViewModel>(this);
                }

            _rootActivities.Add(this, intitializedModel);
            return intitializedModel;
            }

        public void RemoveItemFromRootActivities(CoreActivityViewModel item)
            {
            _rootActivities.Remove(item);
            }

        protected override List<ViewModel> GetChildren()
            {
            // Base children come first, followed by root activities and then packages.
            List<ViewModel> list = base.GetChildren();
            list.AddRange(_rootActivities.Cast<ViewModel>());
            list.AddRange(_packages.Cast<ViewModel>());
            return list;
            }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
            {
            // Routes children by the name of the property they belong to. A RootActivities child
            // that is not a CoreActivityViewModel fails the cast.
            if (propertyName == nameof(RootActivities))
                {
                _rootActivities.Add((CoreActivityViewModel)childViewModel);
                }
            else if (propertyName == nameof(Packages))
                {
                _packages.Add(childViewModel);
                }
            else
                {
                base.AddChild(childViewModel, propertyName);
                }

            // Every branch, including the base one, ends with this model as the child's parent.
            childViewModel.SetParentViewModel(this);
            }

        protected override void CopyFromViewData(ViewData viewData)
            {
            // Throws InvalidCastException if the view data is of another type.
            SelectElementOrActivityDialogData data = (SelectElementOrActivityDialogData)viewData;

            PreloadedEntityId = data.PreloadedEntityId;

            _rootActivities.CopyFromViewDataCollection<CoreActivityViewData>(this, data.RootActivities);
            _packages.CopyFromViewDataCollection(this, data.Packages);

            // Reloaded children would invalidate any earlier selection. Clearing it also raises
            // SelectionIsValid.
            SelectedElement = null;
            }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
            {
            // Yields this model's own id and the preloaded id, skipping whichever is null.
            if (EntityId != null)
                {
                yield return EntityId;
                }
            if (PreloadedEntityId != null)
                {
                yield return PreloadedEntityId;
                }
            }

        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

        private EntityId _preloadedEntityId;

        public EntityId PreloadedEntityId
            {
            get { return _preloadedEntityId; }

            internal set
                {
                EntityId oldEntityId = _preloadedEntityId;
                _preloadedEntityId = value;
                // Notifies when an id first appears or when it differs from the old one ignoring
                // version. Replacing an id with the same entity in another version stores it
                // silently, and null to null raises nothing.
                if ((oldEntityId == null && _preloadedEntityId != null)
                    || (oldEntityId != null && !oldEntityId.EqualsIgnoreVersion(_preloadedEntityId)))
                    {
                    FirePropertyChanged("PreloadedEntityId");
                    }
                }
            }

        public ViewModel DisplayedChildViewModel { get; set; }

        private bool _IsResetDisabled;
        public bool IsResetDisabled
            {
            get { return _IsResetDisabled; }
            set
                {
                if (_IsResetDisabled != value)
                    {
                    _IsResetDisabled = value;
                    FirePropertyChanged(nameof(IsResetDisabled));
                    }
                }
            }

        private IList<string> _acceptedStereoTypeHierarchies = new List<string>();
        public IList<string> AcceptedStereotypeHierarchies
            {
            get { return _acceptedStereoTypeHierarchies; }
            set
                {
                // Always notifies, even for the same list. A null value disables stereotype
                // filtering just as an empty list does.
                _acceptedStereoTypeHierarchies = value;
                FirePropertyChanged("AcceptedStereotypeHierarchies");
                }
            }

        private AccessKind _requiredAccessKind = AccessKind.None;
        private bool _requiredAccessKindCheckEqual;

        public AccessKind RequiredAccessKind
            {
            get => _requiredAccessKind;
            set
                {
                if (_requiredAccessKind == value)
                    {
                    return;
                    }

                _requiredAccessKind = value;
                FirePropertyChanged(nameof(RequiredAccessKind));
                }
            }

        public bool RequiredAccessKindCheckEqual
            {
            get => _requiredAccessKindCheckEqual;
            set
                {
                if (_requiredAccessKindCheckEqual == value)
                    {
                    return;
                    }

                _requiredAccessKindCheckEqual = value;
                FirePropertyChanged(nameof(RequiredAccessKindCheckEqual));
                }
            }

        /// <summary>
        /// Sets both parts of the access rule together; each setter notifies only if its own value
        /// changed.
        /// </summary>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
            {
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
            }

        private bool _isOwnerSelect;

        public bool IsOwnerSelect { get => _isOwnerSelect;
            set
                {
                if (_isOwnerSelect == value)
                    {
                    return;
                    }

                _isOwnerSelect = value;
                FirePropertyChanged(nameof(IsOwnerSelect));
                }
            }

        private string _dialogTitleLocalizationKey;

        public string DialogTitleLocalizationKey { get => _dialogTitleLocalizationKey;
            set
                {
                if (_dialogTitleLocalizationKey == value)
                    {
                    return;
                    }

                _dialogTitleLocalizationKey = value;
                FirePropertyChanged(nameof(DialogTitleLocalizationKey));
                // The localized title is derived from the key, so it is re-announced together with
                // it.
                FirePropertyChanged(nameof(LocalizedDialogTitle));
                }
            }

        public string LocalizedDialogTitle
            {
            get
                {
                // A null, empty or whitespace key gives a null title.
                if (!string.IsNullOrWhiteSpace(DialogTitleLocalizationKey))
                    {
                    return LocalizationManager.Instance.LocalizeString(DialogTitleLocalizationKey);
                    }

                return null;
                }
            }
        }
    }
