/*
 * Drives a dialog for picking related elements from a tree of packages. Packages is a read-only
 * view of the private child collection filled from view data, and SubElements is a composite list
 * built over it. Two type lists shape the dialog: visible types decide which tree items
 * IsSubElementVisible shows, and valid types decide whether the current selection passes
 * ValidateSelection. Each list takes effect only once an Add call switches on its flag.
 * CopyFromViewData resets both lists, both flags and the selection, so types have to be added
 * again after each load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    [ViewModel(typeof (SelectRelationshipsDialogData))]
    public class SelectRelationshipsDialogModel : ViewModel
    {
        private EntityId _preloadedEntityId;
        ObservableCompositeList _subElements;
        private string _invalidSelectionErrorMessage;

        /// <summary>
        /// Gives the same result as ValidateSelection: true while type checking is off, otherwise
        /// every selected element must have a valid type. An empty selection counts as valid.
        /// Bindings only learn of changes through ForceValidityCheck.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                if (!CheckForValidViewModelType)
                {
                    return true;
                }
                return SelectedElements.All(cur => IsValidViewModel(cur));
            }
        }

        /// <summary>
        /// Resolves the name through ViewModelFactory and adds the type only once. An unknown name
        /// changes nothing and leaves the checking flag as it was.
        /// </summary>
        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new System.ArgumentNullException("viewModelTypeFullName");
            }

            Type type;
            if (
                ViewModelFactory.TryGetViewModelTypeByFullName(
                    viewModelTypeFullName,
                    out type))
            {
                if (!_validViewModelTypes.Contains(type))
                {
                    _validViewModelTypes.Add(type);
                }
                CheckForValidViewModelType = true;
            }
        }



        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            internal set
            {
                var oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                if ((oldValue == null && _preloadedEntityId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId)))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }


        private void InitSubElements()
        {
            // Called only from the constructor. SubElements has no setter, so this instance stays
            // for the model's lifetime.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(Packages);
        }


        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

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

        public ReadOnlyObservableCollection<SelectRelationshipDialogPackageViewModel> Packages { get; private set; }
        private readonly ViewModelCollection<SelectRelationshipDialogPackageViewModel> _packages = new ViewModelCollection<SelectRelationshipDialogPackageViewModel>();



        /// <summary>
        /// Matched by exact runtime type through List.Contains, so a subclass of a listed type does
        /// not match.
        /// </summary>
        private readonly List<Type> _validViewModelTypes = new List<Type>();
        private readonly List<Type> _visibleViewModelTypes = new List<Type>();

        public SelectRelationshipsDialogModel()
        {
            // Packages must exist before InitSubElements adds it to the composite list; swapping
            // these two lines would add null.
            Packages = new ReadOnlyObservableCollection<SelectRelationshipDialogPackageViewModel>(_packages);
            InitSubElements();
        }

        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_packages.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {

                case "Packages":
                    _packages.Add((SelectRelationshipDialogPackageViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (SelectRelationshipsDialogData) viewData;
            PreloadedEntityId = vd.PreloadedEntityId;
            _packages.CopyFromViewDataCollection<SelectRelationshipDialogPackageViewData>(this, vd.Packages);

            // Flags and type lists are reset on every load, which discards types registered before
            // the copy.
            IsVisibleViewModelFilterEnabled = false;
            CheckForValidViewModelType = false;
            _validViewModelTypes.Clear();
            _visibleViewModelTypes.Clear();

            // Assigning an empty list deselects every currently selected child and fires
            // SelectedElements.
            SelectedElements = new List<ViewModel>();    
        }

        public bool ValidateSelection()
        {
            if (!CheckForValidViewModelType)
            {
                return true;
            }
            return SelectedElements.All(IsValidViewModel);
        }

         /// <summary>
         /// viewModel must not be null while checking is on, because GetType is called on it.
         /// </summary>
         public bool IsValidViewModel(ViewModel viewModel)
         {
            if (!CheckForValidViewModelType)
            {
               return true;
            }
            return _validViewModelTypes.Contains(viewModel.GetType());
         }
        
         /// <summary>
         /// Unlike AddValidViewModelTypeByFullName, this adds the type even when it is already
         /// listed.
         /// </summary>
         public void AddValidViewModelType(Type viewModelType)
         {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }
            CheckForValidViewModelType = true;
            _validViewModelTypes.Add(viewModelType);
         }

         /// <summary>
         /// Searches GetKnownViewModelTypes for an exact FullName match. When nothing matches,
         /// nothing is added and the flag stays as it was.
         /// </summary>
         public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
         {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
            if (type != null)
            {
                CheckForValidViewModelType = true;
                _validViewModelTypes.Add(type);
            }
         }

        public void AddVisibleViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }
            IsVisibleViewModelFilterEnabled = true;
            _visibleViewModelTypes.Add(viewModelType);
        }

        /// <summary>
        /// Uses the same lookup as AddValidViewModelTypeFullName, but switches on the visibility
        /// filter instead.
        /// </summary>
        public void AddVisibleViewModelTypeFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
            if (type != null)
            {
                IsVisibleViewModelFilterEnabled = true;
                _visibleViewModelTypes.Add(type);
            }
        }

        /// <summary>
        /// Hands out the method as a delegate for filtering the sub-element tree. The flag and the
        /// lists are read on each call, so later changes apply on the next filter pass.
        /// </summary>
        public Predicate<object> SubElementsFilterPredicate
        {
            get { return IsSubElementVisible; }
        }

        public bool IsVisibleViewModelFilterEnabled { get; set; }
        public bool CheckForValidViewModelType { get; set; }

        /// <summary>
        /// An item is shown when filtering is off, or when its exact type is in the visible list or
        /// in the valid list, so selectable types are never hidden. obj must not be null while
        /// filtering is on.
        /// </summary>
        private bool IsSubElementVisible(object obj)
        {
            if (!IsVisibleViewModelFilterEnabled)
            {
                return true;
            }
            else if (_visibleViewModelTypes.Contains(obj.GetType()))
            {
                return true;
            }
            else if (_validViewModelTypes.Contains(obj.GetType()))
            {
                return true;
            }

            return false;
        }

        public string InvalidSelectionErrorMessage
        {
            get
            {
                // A message that was set takes priority. Otherwise the text comes from
                // localization, and a localized result starting with "@" is replaced by a fixed
                // English text.
                if (!string.IsNullOrEmpty(_invalidSelectionErrorMessage))
                {
                    return _invalidSelectionErrorMessage;
                }

                var invalidSelectionErrorMessage = LocalizationService.Localize("SelectElementsDialogModel_InvalidSelection");
                if (invalidSelectionErrorMessage.StartsWith("@"))
                {
                    invalidSelectionErrorMessage = "Please select valid elements";
                }

                return invalidSelectionErrorMessage;
            }
            set
            {
                _invalidSelectionErrorMessage = value;
            }
        }

        /// <summary>
        /// Reads the current selection from the children. The setter first clears IsSelected on
        /// everything currently selected, then marks each given model; value must not be null.
        /// </summary>
        public IEnumerable<ViewModel> SelectedElements 
        { 
            get { return GetSelectedChildren(true); }
            set
            {
                foreach (var v in GetSelectedChildren(true))
                {
                    v.IsSelected = false;
                }

                foreach (var v in value)
                {
                    v.IsSelected = true;
                }

                FirePropertyChanged("SelectedElements");
            }
        }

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

        /// <summary>
        /// SelectionIsValid is computed on demand and raises no event of its own, so call this
        /// after the selection changes to refresh bindings.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        public ViewModel DisplayedChildViewModel { get; set; }
    }
}
