/*
 * Represents one package node of the requirements hierarchy tree, loaded from
 * RequirementsHierarchyPackageViewData. Each node holds its name and stereotype data, its
 * requirements, nested packages and extra child rows. CopyFromViewData copies the scalars,
 * rebuilds the three child collections and sorts requirements and packages by name; CopyToViewData
 * returns only the editable scalars and AdditionalValues. SubElements chains Requirements and
 * Packages into one observable list, while GetTreeGridChildRows and GetChildren also include the
 * extra rows. A string indexer exposes the scalars and AdditionalValues by name, so their setters
 * also raise "Item[]".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(RequirementsHierarchyPackageViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementsHierarchyPackageViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Lists requirements followed by nested packages; AdditionalChildRows are not part of it.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Reads the public Requirements and Packages wrappers, so the constructor must assign them
        /// before calling this.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(Requirements);
            subElements.AddList(Packages);
            _subElements = subElements;
        }

        private readonly ViewModelCollection<RequirementsHierarchyRequirementViewModel> _requirements = new ViewModelCollection<RequirementsHierarchyRequirementViewModel>();
        private readonly ViewModelCollection<RequirementsHierarchyPackageViewModel> _packages = new ViewModelCollection<RequirementsHierarchyPackageViewModel>();
        /// <summary>
        /// Extra rows of any view model type; they appear in the tree grid and among the children
        /// but not in SubElements.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private ObservableCompositeList _subElements;

        /// <summary>
        /// The wrappers are made once here around the private collections, so their content follows
        /// later CopyFromViewData calls.
        /// </summary>
        public RequirementsHierarchyPackageViewModel()
        {
            Requirements = new ReadOnlyObservableCollection<RequirementsHierarchyRequirementViewModel>(_requirements);
            Packages = new ReadOnlyObservableCollection<RequirementsHierarchyPackageViewModel>(_packages);
            InitSubElements();
        }

        public string Name
        {
            get { return _name; }
            set
            {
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

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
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

        /// <summary>
        /// Always stores the value, runs Validate and raises "Item[]", even for an equal value.
        /// "StereoTypeId" is raised only on a change from null to an id, or from an id to one that
        /// EqualsIgnoreVersion rejects; assigning null over null raises only "Item[]".
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
                FirePropertyChanged("Item[]");
            }
        }

        public ReadOnlyObservableCollection<RequirementsHierarchyRequirementViewModel> Requirements { get; private set; }

        public ReadOnlyObservableCollection<RequirementsHierarchyPackageViewModel> Packages { get; private set; }

        /// <summary>
        /// Set only from CopyFromViewData, and handed back to the contract as the same reference by
        /// CopyToViewData.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (!ReferenceEquals(_additionalValues, value))
                {
                    // ReSharper disable ExpressionIsAlwaysNull
                    var oldValue = _additionalValues;
                    // ReSharper restore ExpressionIsAlwaysNull
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Reads check AdditionalValues first, so an entry there hides a named property. Then come
        /// Name, StereoTypeName, StereoTypeId, StereoTypeHierarchy and TimeStamp, and unknown keys
        /// give null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index)) return _additionalValues[index];
                if (index == "Name")
                    return Name;
                if (index == "StereoTypeName")
                    return StereoTypeName;
                if (index == "StereoTypeId")
                    return StereoTypeId;
                if (index == "StereoTypeHierarchy")
                    return StereoTypeHierarchy;
                if (index == "TimeStamp")
                    return TimeStamp;
                return null;
            }
            // Four keys go to their typed properties through casts that throw on a wrong type.
            // TimeStamp has no branch here, so a write under "TimeStamp" is stored in the
            // dictionary; because reads check the dictionary first, later reads return that stored
            // value.
            set
            {
                if (index == "Name")
                    Name = (string)value;
                else if (index == "StereoTypeName")
                    StereoTypeName = (string)value;
                else if (index == "StereoTypeId")
                    StereoTypeId = (EntityId)value;
                else if (index == "StereoTypeHierarchy")
                    StereoTypeHierarchy = (string)value;
                else
                {
                    // AdditionalValues is created first when it has not been loaded.
                    _additionalValues ??= new Dictionary<string, object>();
                    // Written straight to the field, so no AdditionalValues change event and no
                    // Validate call happen; only "Item[]" fires.
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private DateTime _timeStamp;

        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// A new read-only wrapper over the live collection on each read.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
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
        /// Returns requirements, then packages, then extra rows, each in its collection's current
        /// order; after a load, the first two are sorted by name.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var childNodes = new List<ViewModel>();
            childNodes.AddRange(_requirements);
            childNodes.AddRange(_packages);
            childNodes.AddRange(_additionalChildRows);
            return childNodes;
        }

        /// <summary>
        /// Runs all validators on every validated change, and each passes a null error for its
        /// property name. TimeStamp's setter does not call it.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateRequirements();
            ValidatePackages();
            ValidateAdditionalValues();
            ValidateStereoTypeHierarchy();
            ValidateIsExpanded();
            ValidateTimeStamp();
        }

        private void ValidateName()
        {
            var error = default(string);
            SetValidationError("Name", error);
        }

        private void ValidateStereoTypeName()
        {
            var error = default(string);
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStereoTypeId()
        {
            var error = default(string);
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateAdditionalValues()
        {
            var error = default(string);
            SetValidationError("AdditionalValues", error);
        }

        /// <summary>
        /// Adds the same three collections as GetTreeGridChildRows, after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_requirements);
            children.AddRange(_packages);
            children.AddRange(_additionalChildRows);
            return children;
        }

        /// <summary>
        /// Child rows are appended to their collection by property name, and every child, including
        /// those handled by the base, is parented to this package.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Requirements")
                _requirements.Add((RequirementsHierarchyRequirementViewModel)childViewModel);
            else if (propertyName == "Packages")
                _packages.Add((RequirementsHierarchyPackageViewModel)childViewModel);
            else if (propertyName == "AdditionalChildRows")
                _additionalChildRows.Add(childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the scalars first, then each child collection, then AdditionalValues; the two
        /// sorts run last so they see the loaded content.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var contract = (RequirementsHierarchyPackageViewData)viewData;
            Name = contract.Name;
            StereoTypeName = contract.StereoTypeName;
            StereoTypeId = contract.StereoTypeId;
            StereoTypeHierarchy = contract.StereoTypeHierarchy;
            TimeStamp = contract.TimeStamp;
            _requirements.CopyFromViewDataCollection(this, contract.Requirements);
            _packages.CopyFromViewDataCollection(this, contract.Packages);
            _additionalChildRows.CopyFromViewDataCollection(this, contract.AdditionalChildRows);
            AdditionalValues = contract.AdditionalValues;
            // Orders by name with string.CompareTo, which compares by culture. A pair where either
            // name is null compares as equal; for example, "Beta" against null gives 0.
            _requirements.Sort((x, y) => (x.Name != null && y.Name != null) ? x.Name.CompareTo(y.Name) : 0);
            _packages.Sort((x, y) => (x.Name != null && y.Name != null) ? x.Name.CompareTo(y.Name) : 0);
        }

        /// <summary>
        /// Writes back only Name, StereoTypeName, StereoTypeId and AdditionalValues;
        /// StereoTypeHierarchy, TimeStamp and the child collections are not copied to the contract.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var contract = (RequirementsHierarchyPackageViewData)viewData;
            contract.Name = Name;
            contract.StereoTypeName = StereoTypeName;
            contract.StereoTypeId = StereoTypeId;
            contract.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields this package's own entity and, when set, its stereotype entity, so both are
        /// reported as observed; the sequence is empty if neither is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        private void ValidateStereoTypeHierarchy()
        {
            var error = default(string);
            SetValidationError("StereoTypeHierarchy", error);
        }

        private void ValidateRequirements()
        {
            var error = default(string);
            SetValidationError("Requirements", error);
        }

        private void ValidatePackages()
        {
            var error = default(string);
            SetValidationError("Packages", error);
        }

        /// <summary>
        /// Plain auto-property with no change notification, and not copied to or from the view
        /// data.
        /// </summary>
        public bool IsExpanded { get; set; }

        private void ValidateIsExpanded()
        {
            var error = default(string);
            SetValidationError("IsExpanded", error);
        }

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Settable from CopyFromViewData or other code in the same assembly. Unlike the other
        /// setters it does not call Validate, but it raises "Item[]" because the indexer reads it.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateTimeStamp()
        {
            var error = default(string);
            SetValidationError("TimeStamp", error);
        }
    }
}
