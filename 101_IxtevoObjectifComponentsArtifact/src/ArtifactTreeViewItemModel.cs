/*
 * Holds one node of an artifact tree on the client: CopyFromViewData fills it from
 * ArtifactTreeViewItemData, including nested Artifacts of this same type, which makes the tree
 * recursive. Only Name is written back in CopyToViewData. SubElements merges Artifacts and
 * AdditionalChildren into one observable list, built once in the constructor over the read-only
 * wrappers. The framework reaches child view models through GetChildren and AddChild. Every
 * Validate helper here sets a null error for its property, so Validate clears those errors rather
 * than raising any.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this class with ArtifactTreeViewItemData, which is the type
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ArtifactTreeViewItemData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ArtifactTreeViewItemModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// This is the mutable backing store behind Artifacts. Outside code sees only the read-only
        /// wrapper, so entries arrive only through CopyFromViewData or AddChild.
        /// </summary>
        private readonly ViewModelCollection<ArtifactTreeViewItemModel> _artifacts =
            new ViewModelCollection<ArtifactTreeViewItemModel>();
        /// <summary>
        /// Assigned once in InitSubElements and exposed without a setter.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Starts as Unknown. It is neither copied from nor to the view data, so it changes only
        /// through the SubElementsSortCriteria setter.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        /// <summary>
        /// Pure client state: IsExpanded is not exchanged with the view data.
        /// </summary>
        private bool _isExpanded;
        private CurrentElementStateViewModel _currentElementStateView;
        /// <summary>
        /// Not readonly, but only this initializer assigns it, so the AdditionalChildren wrapper
        /// and SubElements stay bound to this instance.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<StereoTypeAggregationViewModel> _ownerStereoTypes =
            new ViewModelCollection<StereoTypeAggregationViewModel>();

        /// <summary>
        /// This constructor is used for the creation of the ViewModel from the
        /// ViewData.
        /// </summary>
        public ArtifactTreeViewItemModel()
        {
            // The wrappers must exist before InitSubElements runs, because it adds Artifacts and
            // AdditionalChildren to the composite. Reordering would put null lists into it.
            Artifacts = new ReadOnlyObservableCollection<ArtifactTreeViewItemModel>(_artifacts);
            OwnerStereoTypes = new ReadOnlyObservableCollection<StereoTypeAggregationViewModel>(_ownerStereoTypes);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            InitSubElements();
            // Only the owner stereotypes and the additional children are passed to
            // ObserveChildren; _artifacts is not.
            ObserveChildren(_ownerStereoTypes);
            ObserveChildren(_additionalChildren);
        }

        /// <summary>
        /// Triggers the execution of the validation, can be used to
        /// generate validationErrors before Client and Server are communicating each other.
        /// It can be completed or replaced by overriding this method.
        /// </summary>
        protected override void Validate()
        {
            // Each helper calls SetValidationError with a null result, so this run resets the
            // errors of all ten property names.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateArtifacts();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateCurrentElementStateView();
            ValidateAdditionalChildren();
            ValidateOwnerStereoTypes();
        }

        /// <summary>
        /// Copies the properties of the corresponding ViewData to the ViewModel.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A ViewData of any other type makes this cast throw InvalidCastException.
            var data = (ArtifactTreeViewItemData)viewData;
            
            // Scalars go through their setters, so change events fire. Name and
            // StereoTypeHierarchy also rerun Validate, but only when the value actually differs.
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // Each collection is synchronised with its view data list, with this instance passed
            // as the parent.
            _artifacts.CopyFromViewDataCollection(this, data.Artifacts);
            // A null CurrentElementStateView in the data clears the reference. Otherwise the
            // factory returns an existing or new view model, and the private setter attaches it as
            // a child.
            CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
            _ownerStereoTypes.CopyFromViewDataCollection(this, data.OwnerStereoTypes);
            _additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
        }

        /// <summary>
        /// Copies the properties of the ViewModel to the corresponding ViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ArtifactTreeViewItemData)viewData;
            
            // Name is the only value that goes back to the server; the stereotype fields and
            // collections are receive-only.
            data.Name = Name;
        }

        /// <summary>
        /// Override this method to return the <see cref="EntityId"/> instances for entities that should be observed. 
        /// By default the <see cref="EntityId"/> of this instance is observed and you can continue returning them. 
        /// If this ViewModel contains collection of instances please make sure that the instances in the collection are observed also.
        /// </summary>
        /// <returns>The <see cref="EntityId"/> instances that should be observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A lazy iterator: with EntityId set and StereoTypeId null it yields one id, and with
            // both set it yields two. It yields EntityId first.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null) 
            {
                yield return StereoTypeId;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so assigning an equal name triggers neither Validate
                // nor a notification.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validate runs before FirePropertyChanged, so listeners reacting to the
                    // change already see the refreshed errors.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
    
        private void ValidateName()
        {
            string result = null;
            SetValidationError("Name", result);
        }

        public string StereoTypeName 
        {
            get { return _stereoTypeName; }
            // Internal and not validated, unlike Name; in this class CopyFromViewData is its only
            // caller.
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
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The field is always overwritten. The event fires when null becomes non-null, or
                // when the old non-null id is not EqualsIgnoreVersion to the new one; null to null
                // stays silent.
                if(oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)) FirePropertyChanged("StereoTypeId");
            }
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
                }
            }
        }
    
        private void ValidateStereoTypeName()
        {
            string result = null;
            SetValidationError("StereoTypeName", result);
        }
    
        private void ValidateStereoTypeId()
        {
            string result = null;
            SetValidationError("StereoTypeId", result);
        }
    
        private void ValidateStereoTypeHierarchy()
        {
            string result = null;
            SetValidationError("StereoTypeHierarchy", result);
        }

        public ReadOnlyObservableCollection<ArtifactTreeViewItemModel> Artifacts { get; private set; }
    
        private void ValidateArtifacts()
        {
            string result = null;
            SetValidationError("Artifacts", result);
        }

        /// <summary>
        /// The order is base children, then nested artifacts, the current element state as a single
        /// entry, the owner stereotypes, and the additional children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            
            children.AddRange(_artifacts.Cast<ViewModel>());
            children.Add(_currentElementStateView);
            children.AddRange(_ownerStereoTypes.Cast<ViewModel>());
            children.AddRange(_additionalChildren);

            return children;
        }

        /// <summary>
        /// Routes a child to its collection by property name; any other name is delegated to the
        /// base. The CurrentElementStateView branch writes the field directly, so no Validate or
        /// change notification happens on that path.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Artifacts")
                _artifacts.Add((ArtifactTreeViewItemModel)childViewModel);
            else if (propertyName == "CurrentElementStateView")
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            else if (propertyName == "OwnerStereoTypes")
                _ownerStereoTypes.Add((StereoTypeAggregationViewModel)childViewModel);
            else if (propertyName == "AdditionalChildren")
                _additionalChildren.Add(childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
        
            // Runs for every branch, including the delegated one, so each child added here gets
            // this instance as its parent.
            childViewModel.SetParentViewModel(this);
        }

        private void InitSubElements()
        {
            // The composite holds the ReadOnlyObservableCollection wrappers rather than copies,
            // with Artifacts listed before AdditionalChildren.
            var composite = new ObservableCompositeList();
            composite.AddList(Artifacts);
            composite.AddList(AdditionalChildren);
            _subElements = composite;
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // Equal enum values return without notification; this setter never calls Validate.
                if (_subElementsSortCriteria != value)
                {
                    var oldValue = _subElementsSortCriteria;
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
    
        private void ValidateSubElementsSortCriteria()
        {
            string result = null;
            SetValidationError("SubElementsSortCriteria", result);
        }
    
        /// <summary>
        /// Indicates whether the element is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value)
                    return;
                
                _isExpanded = value;
                FirePropertyChanged("IsExpanded");
            }
        }
    
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            // Private: outside AddChild, only CopyFromViewData assigns it.
            private set
            {
                if (_currentElementStateView != value)
                {
                    var oldValue = _currentElementStateView;
                    _currentElementStateView = value;
                
                    // Only a non-null view model gets this instance as its parent; clearing to
                    // null detaches nothing here.
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                
                Validate();
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }
    
        private void ValidateIsExpanded()
        {
            string result = null;
            SetValidationError("IsExpanded", result);
        }
    
        private void ValidateCurrentElementStateView()
        {
            string result = null;
            SetValidationError("CurrentElementStateView", result);
        }
    
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }
    
        private void ValidateAdditionalChildren()
        {
            string result = null;
            SetValidationError("AdditionalChildren", result);
        }

        /// <summary>
        /// Reads StereoTypeId directly, so it requires StereoTypeId to be set; with a null id this
        /// getter throws NullReferenceException.
        /// </summary>
        public EntityIdKind StereoTypeEntityIdKind
        {
            get { return StereoTypeId.EntityIdKind; }
        }

        /// <summary>
        /// Filled only through CopyFromViewData and AddChild, via _ownerStereoTypes.
        /// </summary>
        public ReadOnlyObservableCollection<StereoTypeAggregationViewModel> OwnerStereoTypes { get; private set; }
    
        private void ValidateOwnerStereoTypes()
        {
            string result = null;
            SetValidationError("OwnerStereoTypes", result);
        }
    }
}
