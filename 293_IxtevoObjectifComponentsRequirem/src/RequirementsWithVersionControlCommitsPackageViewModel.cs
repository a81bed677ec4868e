/*
 * Keeps a package row of a requirements-with-version-control-commits tree in a view model: scalar
 * fields, child requirement and package rows, extra rows and loosely typed extra values. View data
 * flows in through CopyFromViewData, which goes through the property setters so that each changed
 * value re-runs Validate and raises change notifications, and flows back out through
 * CopyToViewData. The string indexer reaches both the named properties and the AdditionalValues
 * dictionary. The child collections feed three views: the read-only wrappers, SubElements, and the
 * child lists used by the tree grid and the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Package node view model tied to RequirementsWithVersionControlCommitsPackageViewData by the
    /// attribute; packages can nest because Packages holds this same type.
    /// </summary>
    [ViewModel(typeof(RequirementsWithVersionControlCommitsPackageViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Extended)]
    public class RequirementsWithVersionControlCommitsPackageViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Plain auto-property: unlike the other properties, setting it runs no validation and
        /// raises no change event.
        /// </summary>
        public bool IsExpanded { get; set; }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Equal values return early, so assigning the same name twice validates and
                // notifies only once. Every change also raises "Item[]" so that bindings through
                // the indexer refresh.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private System.DateTime _timeStamp;

        public System.DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                if (_timeStamp != value)
                {
                    var oldValue = _timeStamp;
                    _timeStamp = value;
                    Validate();
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            set
            {
                if (_stereoTypeName != value)
                {
                    var oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // The value is always stored and validated, but "StereoTypeId" is raised only when
                // the ID really changes, ignoring version. For example, a null to non-null change
                // raises it, while the same entity with a newer version replaces the stored ID and
                // raises only "Item[]".
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Backing list for Requirements; all edits go through this field because the public
        /// wrapper is read-only.
        /// </summary>
        private readonly ViewModelCollection<RequirementsWithVersionControlCommitsRequirementViewModel> _requirements = new ViewModelCollection<RequirementsWithVersionControlCommitsRequirementViewModel>();

        public ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsRequirementViewModel> Requirements { get; private set; }

        /// <summary>
        /// With localInitialization true, a fresh view model is built here and initialised with
        /// this package's EntityId and this instance as parent. Otherwise ViewModelService builds
        /// it. Either way it is appended to Requirements and returned.
        /// </summary>
        public RequirementsWithVersionControlCommitsRequirementViewModel CreateItemInRequirements(bool localInitialization)
        {
            RequirementsWithVersionControlCommitsRequirementViewModel requirementsWithVersionControlCommitsRequirementViewModel;
            if (localInitialization)
            {
                requirementsWithVersionControlCommitsRequirementViewModel = new RequirementsWithVersionControlCommitsRequirementViewModel();
                requirementsWithVersionControlCommitsRequirementViewModel.InitNew(EntityId, this);
            }
            else
            {
                requirementsWithVersionControlCommitsRequirementViewModel = ViewModelService.InitViewModel<RequirementsWithVersionControlCommitsRequirementViewModel>(this, 0, null);
            }
            _requirements.Add(this, requirementsWithVersionControlCommitsRequirementViewModel);
            return requirementsWithVersionControlCommitsRequirementViewModel;
        }

        /// <summary>
        /// Removes the item from the backing list; Requirements, SubElements and
        /// GetTreeGridChildRows then no longer include it.
        /// </summary>
        public void RemoveItemFromRequirements(RequirementsWithVersionControlCommitsRequirementViewModel item)
        {
            _requirements.Remove(item);
        }

        private readonly ViewModelCollection<RequirementsWithVersionControlCommitsPackageViewModel> _packages = new ViewModelCollection<RequirementsWithVersionControlCommitsPackageViewModel>();

        public ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsPackageViewModel> Packages { get; private set; }

        private Dictionary<string, object> _additionalValues;

        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            // Private setter, so outside code changes the dictionary only through the indexer or
            // CopyFromViewData. Replacing the reference validates and notifies; editing entries in
            // place does neither.
            private set
            {
                if (_additionalValues != value)
                {
                    var oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public object this[string index]
        {
            get
            {
                // AdditionalValues is checked first, so an entry keyed "Name" hides the Name
                // property on reads, even though writes to "Name" still go to the property. Keys
                // that match nothing return null.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else if (index == "Name")
                {
                    return Name;
                }
                else if (index == "TimeStamp")
                {
                    return TimeStamp;
                }
                else if (index == "StereoTypeName")
                {
                    return StereoTypeName;
                }
                else if (index == "StereoTypeId")
                {
                    return StereoTypeId;
                }
                else if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }

                return null;
            }
            set
            {
                // Named keys are routed to the typed setters, so they share their validation and
                // events. A value of the wrong type throws InvalidCastException, and a null for
                // "TimeStamp" throws when unboxed to DateTime.
                if (index == "Name")
                {
                    Name = (string)value;
                    return;
                }
                else if (index == "TimeStamp")
                {
                    TimeStamp = (System.DateTime)value;
                    return;
                }
                else if (index == "StereoTypeName")
                {
                    StereoTypeName = (string)value;
                    return;
                }
                else if (index == "StereoTypeId")
                {
                    StereoTypeId = (EntityId)value;
                    return;
                }
                else if (index == "StereoTypeHierarchy")
                {
                    StereoTypeHierarchy = (string)value;
                    return;
                }
                // Writing an unknown key creates AdditionalValues when it is null. Otherwise the
                // dictionary is the one held by the view data, not a copy.
                (_additionalValues ??= new Dictionary<string, object>())[index] = value;
                FirePropertyChanged("Item[]");
            }

        }

        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // Each read wraps the same backing list in a new read-only wrapper, so the wrapper
                // instances differ but all show the same rows.
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        /// <summary>
        /// Returns a new list each call, ordered requirements, then packages, then additional rows.
        /// Callers may change it without touching the view model.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var rows = new List<ViewModel>();
            rows.AddRange(_requirements.Cast<ViewModel>());
            rows.AddRange(_packages.Cast<ViewModel>());
            rows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return rows;
        }

        public RequirementsWithVersionControlCommitsPackageViewModel()
        {
            // The wrappers must exist before InitSubElements runs, because it adds these two
            // properties to the composite list; in the other order it would receive nulls.
            Requirements = new ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsRequirementViewModel>(_requirements);
            Packages = new ReadOnlyObservableCollection<RequirementsWithVersionControlCommitsPackageViewModel>(_packages);
            InitSubElements();
            // Only the requirement children are passed to ObserveChildren here.
            ObserveChildren(_requirements);
        }

        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Combines Requirements and then Packages into one observable list; additional child rows
        /// are not part of it. It is built once, and later changes reach it through the observable
        /// wrappers.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(Requirements);
            subElements.AddList(Packages);

            _subElements = subElements;
        }

        /// <summary>
        /// Called from every tracked setter. Each per-field validator below records a null error
        /// for its own key, so every run clears any error stored under these names.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateTimeStamp();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateRequirements();
            ValidatePackages();
            ValidateAdditionalValues();
            ValidateIsExpanded();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateTimeStamp()
        {
            string validationError = null;
            SetValidationError("TimeStamp", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        private void ValidateRequirements()
        {
            string validationError = null;
            SetValidationError("Requirements", validationError);
        }

        private void ValidatePackages()
        {
            string validationError = null;
            SetValidationError("Packages", validationError);
        }

        private void ValidateAdditionalValues()
        {
            string validationError = null;
            SetValidationError("AdditionalValues", validationError);
        }

        /// <summary>
        /// Extends the base children with requirements, packages and additional rows, in the same
        /// order as GetTreeGridChildRows.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_requirements.Cast<ViewModel>());
            children.AddRange(_packages.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child to its backing list by property name; any other name goes to the base
        /// class. Every branch, including the default, then sets this view model as the child's
        /// parent. A child of the wrong type for its name throws InvalidCastException before it is
        /// added.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Requirements":
                    _requirements.Add((RequirementsWithVersionControlCommitsRequirementViewModel)childViewModel);
                    break;
                case "Packages":
                    _packages.Add((RequirementsWithVersionControlCommitsPackageViewModel)childViewModel);
                    break;
                case "AdditionalChildRows":
                    _additionalChildRows.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of another type. The scalar
            // fields are assigned through their setters, so only values that differ trigger
            // validation and notifications.
            var concreteViewData = (RequirementsWithVersionControlCommitsPackageViewData)viewData;
            Name = concreteViewData.Name;
            TimeStamp = concreteViewData.TimeStamp;
            StereoTypeName = concreteViewData.StereoTypeName;
            StereoTypeId = concreteViewData.StereoTypeId;
            StereoTypeHierarchy = concreteViewData.StereoTypeHierarchy;
            // Each child collection is rebuilt from the matching view data collection, with this
            // instance passed as owner.
            _requirements.CopyFromViewDataCollection(this, concreteViewData.Requirements);
            _packages.CopyFromViewDataCollection(this, concreteViewData.Packages);
            _additionalChildRows.CopyFromViewDataCollection(this, concreteViewData.AdditionalChildRows);
            // Assigned last through the private setter. The reference is shared with the view
            // data, so the indexer writes into that same dictionary.
            AdditionalValues = concreteViewData.AdditionalValues;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the name, timestamp, stereotype name and ID, requirements and extra values
            // onto the given view data. The requirements are converted back to their view data
            // type through the backing collection.
            var concreteViewData = (RequirementsWithVersionControlCommitsPackageViewData)viewData;
            concreteViewData.Name = Name;
            concreteViewData.TimeStamp = TimeStamp;
            concreteViewData.StereoTypeName = StereoTypeName;
            concreteViewData.StereoTypeId = StereoTypeId;
            concreteViewData.Requirements = _requirements.GetViewDataCollection<RequirementsWithVersionControlCommitsRequirementViewData>();
            concreteViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields the package's own EntityId and then StereoTypeId, skipping nulls, so the sequence
        /// holds zero to two IDs.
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
        }

        /// <summary>
        /// Clears any error under "IsExpanded" on each Validate run, although setting IsExpanded
        /// does not itself call Validate.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);
        }
    }
}
