/*
 * Holds one requirement row of a replace-realized-requirement dialog: its planned workload, name,
 * current state and the share of workload the user assigns to it, plus child requirements of the
 * same type. Children live in a private collection that is exposed read-only and also wrapped in a
 * composite list for display. When a child's selection or share changes, the parent fires its own
 * change names. CopyFromViewData loads values and children, then asks the nearest
 * ReplaceActivityRealizedRequirementDialogModel ancestor to update relative workloads. Selecting a
 * requirement seeds its share from what other activities already realized. CopyToViewData sends
 * the selected share back as RelativeWorkload.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqContainedRequirementViewData))]
    public class ReplaceReqContainedRequirementViewModel : ValidatingViewModel
    {
        #region Properties
        /// <summary>
        /// Built only by InitSubElements, which runs from the constructor, so it is null before
        /// construction finishes and the same instance afterwards.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// Starts as Unknown. The setter stores a value and fires a change only when the value
        /// differs from the current one.
        /// </summary>
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged ("SubElementsSortCriteria");
                }
            }
        }


        /// <summary>
        /// The composite list contains ContainedRequirements as its only source.
        /// ContainedRequirements must therefore be assigned before this runs, as the constructor
        /// does.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ContainedRequirements);
        }


        private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria _subElementsSortCriteria = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations.TreeViewSortCriteria.Unknown;
        /// <summary>
        /// Every add and remove of a child goes through this readonly collection.
        /// ContainedRequirements is a read-only wrapper around it, so outside code changes children
        /// only through CreateItemInContainedRequirements, RemoveItemFromContainedRequirements or
        /// AddChild.
        /// </summary>
        private readonly ViewModelCollection<ReplaceReqContainedRequirementViewModel> _containedRequirements =
            new ViewModelCollection<ReplaceReqContainedRequirementViewModel>();

        #endregion

        #region Constructor
        /// <summary>
        /// The order matters: the read-only wrapper first, then the composite list built over it,
        /// then the observer registration on the backing collection.
        /// </summary>
        public ReplaceReqContainedRequirementViewModel()
        {
            ContainedRequirements = new ReadOnlyObservableCollection<ReplaceReqContainedRequirementViewModel>(_containedRequirements);
            InitSubElements();
            // Passes NotifyContainedRequirementSelectionChanged as the callback for the child
            // properties IsSelectedRequirement and SelectedRelativeWorkload. A child's choice can
            // then be reflected on this parent.
            _containedRequirements.Observe(this, NotifyContainedRequirementSelectionChanged, "IsSelectedRequirement", "SelectedRelativeWorkload");
        }
        #endregion

        /// <summary>
        /// No property in this class is named "ContainedRequirementSelectionChanged". The name only
        /// tells listeners that some child's selection or share changed. IsSelectedRequirement is
        /// fired as well so that bindings on the parent re-read it.
        /// </summary>
        private void NotifyContainedRequirementSelectionChanged()
        {
            FirePropertyChanged("ContainedRequirementSelectionChanged");
            FirePropertyChanged("IsSelectedRequirement");
        }

        #region Property Definitions
        private long _plannedWorkload;
        public long PlannedWorkload 
        {
            get
            {
                return _plannedWorkload;
            }
            // Like the other plain setters here, it does nothing when the value is unchanged. It
            // runs Validate before firing the change, so errors are already current when listeners
            // react.
            set
            {
                if (_plannedWorkload != value)
                {
                    var oldValue = _plannedWorkload;
                    _plannedWorkload = value;
                    Validate();
                    FirePropertyChanged ("PlannedWorkload");
                    
                }
            }
        }

        private string _name;
        public string Name 
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged ("Name");
                    
                }
            }
        }

        /// <summary>
        /// Assigned once in the constructor. It reflects every change made to
        /// _containedRequirements.
        /// </summary>
        public ReadOnlyObservableCollection<ReplaceReqContainedRequirementViewModel> ContainedRequirements { get; private set; }
        /// <param name="localInitialization">if false, data is fetched from the server, if true, this.EntityId is used and a local init is done</param>
        public ReplaceReqContainedRequirementViewModel CreateItemInContainedRequirements(bool localInitialization)
        {
            ReplaceReqContainedRequirementViewModel result;
            // With local initialization, the child gets this model's EntityId and this model as
            // parent through InitNew. Otherwise ViewModelService creates it with this model as
            // parent, 0 and null.
            if (localInitialization)
            {
                result = new ReplaceReqContainedRequirementViewModel ();
                result.InitNew (this.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ReplaceReqContainedRequirementViewModel> (this, 0, null);
            }
            // Both branches end here, so the new child always lands in the backing collection and
            // shows up in ContainedRequirements and SubElements. It is returned so the caller can
            // fill it in.
            this._containedRequirements.Add(this, result);
            return result;
        }

        public void RemoveItemFromContainedRequirements(ReplaceReqContainedRequirementViewModel item)
        {
            _containedRequirements.Remove(item);
        }

        #endregion

        #region Validation
        /// <summary>
        /// Called from every setter that validates. It reruns all checks, so each property's error
        /// is reset on any change.
        /// </summary>
        protected override void Validate()
        {
            ValidatePlannedWorkload();
            ValidateName();
            ValidateContainedRequirements();
            ValidateSubElementsSortCriteria();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateCurrentStateId();
			ValidateTotalRealizedRelativeWorkload();
			ValidateRelativeWorkload();
			ValidateTotalRealizedRelativeWorkloadForOtherActivities();
			ValidateSelectedRelativeWorkload();
			ValidateIsSelectedRequirement();

        }



        /// <summary>
        /// Like every Validate method in this class, it passes a null error. The property never
        /// reports a failure; any earlier error is cleared.
        /// </summary>
        private void ValidatePlannedWorkload()
        {
            string _error = null;
            SetValidationError("PlannedWorkload", _error);
        }

        private void ValidateName()
        {
            string _error = null;
            SetValidationError("Name", _error);
        }
        #endregion

        #region Children

        /// <summary>
        /// Appends the contained requirements to the base children, so anything that walks children
        /// also reaches nested requirements.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_containedRequirements.Cast<ViewModel>());
            return result;
        }
        
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
             // Children registered under "ContainedRequirements" are cast and stored in the
             // backing collection; a child of another type throws at the cast. Other property
             // names go to the base class. The parent is set in both cases.
             if (propertyName == "ContainedRequirements")
            {
                 _containedRequirements.Add((ReplaceReqContainedRequirementViewModel)childViewModel);
                }
            else
                {
                 base.AddChild(childViewModel, propertyName);
                }
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        /// <summary>
        /// A plain auto-property: setting it neither validates nor notifies, and it does not
        /// recompute TotalRealizedRelativeWorkload. Nothing in this class assigns it. After
        /// changing it, UpdateTotalRealizedWorkload has to be called for the total to follow.
        /// </summary>
        public double TotalRealizedRelativeWorkloadForOtherActivities { get; set; }


        #region ViewDataMapping
        /// <summary>
        /// Values go through the public setters, so each one validates and fires if it changed.
        /// IsSelectedRequirement and SelectedRelativeWorkload are not loaded from view data.
        /// Children are copied before UpdateRelativeWorkloads, so the dialog sees the complete
        /// subtree.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqContainedRequirementViewData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqContainedRequirementViewData) viewData;
            this.PlannedWorkload = _viewData.PlannedWorkload;
            this.Name = _viewData.Name;
            this.CurrentStateIcon = _viewData.CurrentStateIcon;
            this.CurrentStateName = _viewData.CurrentStateName;
            this.CurrentStateId = _viewData.CurrentStateId;
            this.TotalRealizedRelativeWorkload = _viewData.TotalRealizedRelativeWorkload;
            this.RelativeWorkload = _viewData.RelativeWorkload;
            _containedRequirements.CopyFromViewDataCollection(this, _viewData.ContainedRequirements);
            UpdateRelativeWorkloads();
        }

        /// <summary>
        /// Walks ParentViewModel upward starting with this model itself and stops at the first
        /// ReplaceActivityRealizedRequirementDialogModel. If no ancestor of that type exists,
        /// nothing is updated.
        /// </summary>
        private void UpdateRelativeWorkloads()
        {
            ReplaceActivityRealizedRequirementDialogModel requirementDialogModel  = null;
            for (var currentModel = (ViewModel) this; currentModel != null; currentModel = currentModel.ParentViewModel) {
                if (currentModel is ReplaceActivityRealizedRequirementDialogModel) {
                    requirementDialogModel = (ReplaceActivityRealizedRequirementDialogModel) currentModel;
                    break;
                }
            }
            if (requirementDialogModel != null) {
                requirementDialogModel.UpdateRelativeWorkloadsForRequirement(this);
            }
        }

        /// <summary>
        /// TotalRealizedRelativeWorkload is not written back. RelativeWorkload in the view data
        /// receives SelectedRelativeWorkload, not the RelativeWorkload property that
        /// CopyFromViewData filled.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqContainedRequirementViewData _viewData = (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqContainedRequirementViewData) viewData;
            _viewData.PlannedWorkload = this.PlannedWorkload;
            _viewData.Name = this.Name;
            _viewData.CurrentStateIcon = this.CurrentStateIcon;
            _viewData.CurrentStateName = this.CurrentStateName;
            _viewData.CurrentStateId = this.CurrentStateId;
            
            _viewData.ContainedRequirements = _containedRequirements.GetViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceReqContainedRequirementViewData>();
            _viewData.RelativeWorkload = this.SelectedRelativeWorkload;
        }

        /// <summary>
        /// Yields EntityId and CurrentStateId when they are set. If both are null, the sequence is
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) {
                // return observed Entities here. EntityId or IViewData.EntityIdRef should be returned for all AttachmentViewModels respective ValidAttachmentViewDatas.
                yield return EntityId;
            }

            if (CurrentStateId != null) { yield return CurrentStateId; }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string _error = null;
            SetValidationError("SubElementsSortCriteria", _error);
        }
        #endregion
        #region Property Definitions
        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon 
        {
            get
            {
                return _currentStateIcon;
            }
            set
            {
                // Array references are compared, not contents. A new array with the same bytes
                // still counts as a change, validates and fires.
                if (_currentStateIcon != value)
                {
                    var oldValue = _currentStateIcon;
                    _currentStateIcon = value;
                    Validate();
                    FirePropertyChanged ("CurrentStateIcon");
                    
                }
            }
        }

        private string _currentStateName;
        public string CurrentStateName 
        {
            get
            {
                return _currentStateName;
            }
            set
            {
                if (_currentStateName != value)
                {
                    var oldValue = _currentStateName;
                    _currentStateName = value;
                    Validate();
                    FirePropertyChanged ("CurrentStateName");
                    
                }
            }
        }

        private EntityId _currentStateId;
        public EntityId CurrentStateId 
        {
            get
            {
                return _currentStateId;
            }
            // The new id is always stored and validated. The change fires when going from null to
            // an id, or when the old id differs from the new one ignoring version. An id that
            // differs only in version therefore replaces the old one silently.
            set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                Validate();
                if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                    FirePropertyChanged ("CurrentStateId");
            }
        }

        private double _totalRealizedRelativeWorkload;
        public double TotalRealizedRelativeWorkload 
        {
            get
            {
                return _totalRealizedRelativeWorkload;
            }
            set
            {
                if (_totalRealizedRelativeWorkload != value)
                {
                    var oldValue = _totalRealizedRelativeWorkload;
                    _totalRealizedRelativeWorkload = value;
                    Validate();
                    FirePropertyChanged ("TotalRealizedRelativeWorkload");
                    
                }
            }
        }

        private double _relativeWorkload;
        public double RelativeWorkload 
        {
            get
            {
                return _relativeWorkload;
            }
            set
            {
                if (_relativeWorkload != value)
                {
                    var oldValue = _relativeWorkload;
                    _relativeWorkload = value;
                    Validate();
                    FirePropertyChanged ("RelativeWorkload");
                    
                }
            }
        }

        #endregion

        #region Validation
        private void ValidateCurrentStateIcon()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("CurrentStateIcon", _error);
        }

        private void ValidateCurrentStateName()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("CurrentStateName", _error);
        }

        private void ValidateCurrentStateId()
        {
            string _error = null;
            SetValidationError("CurrentStateId", _error);
        }

        #region SelectedRelativeWorkload
        private double _selectedRelativeWorkload;
		
        public double SelectedRelativeWorkload 
        {
            get
            {
                return _selectedRelativeWorkload;
            }
            // The total is recomputed before validation and notification, so listeners to
            // SelectedRelativeWorkload already see the matching TotalRealizedRelativeWorkload.
            set
            {
                if (_selectedRelativeWorkload != value)
                {
                    var oldValue = _selectedRelativeWorkload;
                    _selectedRelativeWorkload = value;
                    UpdateTotalRealizedWorkload ();
                    Validate();
                    FirePropertyChanged ("SelectedRelativeWorkload");
                    
                }
            }
        }

        #endregion

        #region TotalRealizedWorkload

        /// <summary>
        /// Adds the selected share only while the requirement is selected. Example: others 0.3 and
        /// share 0.7 give 1.0 when selected and 0.3 when not.
        /// </summary>
        internal void UpdateTotalRealizedWorkload()
        {
            if (IsSelectedRequirement)
            {
            TotalRealizedRelativeWorkload = TotalRealizedRelativeWorkloadForOtherActivities + SelectedRelativeWorkload;
        }
            else
            {
                TotalRealizedRelativeWorkload = TotalRealizedRelativeWorkloadForOtherActivities;
            }
        }

        private void ValidateTotalRealizedRelativeWorkload()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("TotalRealizedRelativeWorkload", _error);
        }

        private void ValidateRelativeWorkload()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("RelativeWorkload", _error);
        }

        #endregion

        #region IsSelectedRequirement
        private bool _isSelectedRequirement;
        public bool IsSelectedRequirement 
        {
            get
            {
                return _isSelectedRequirement;
            }
            // The flag is stored before SelectedRelativeWorkload is touched, so that setter's
            // recomputation already uses the new selection state.
            set
            {
                if (_isSelectedRequirement != value)
                {
                    var oldValue = _isSelectedRequirement;
                    _isSelectedRequirement = value;
                    if (_isSelectedRequirement)
                    {
                        // A share already set is kept. Only a zero share is seeded, with what is
                        // left up to 1.0: others 0.3 gives a share of 0.7. When others already
                        // reach 1.0 or more, for example 1.2, the share is 1.0.
                        if (SelectedRelativeWorkload == 0.0)
                        {
                            if (TotalRealizedRelativeWorkloadForOtherActivities < 1.0)
                            {
                                SelectedRelativeWorkload = 1.0 - TotalRealizedRelativeWorkloadForOtherActivities;
                            }
                            else
                            {
                                SelectedRelativeWorkload = 1.0;
                            }
                        }
                    }
                    else
                    {
                        // Deselecting always clears the share. When the share was already 0, its
                        // setter returns early without recomputing.
                        SelectedRelativeWorkload = 0.0;
                    }
                    // Needed for the cases where SelectedRelativeWorkload did not change, such as
                    // selecting with an existing share or deselecting at 0. In those cases its
                    // setter skipped recomputing the total.
                    UpdateTotalRealizedWorkload ();
                    Validate();
                    FirePropertyChanged ("IsSelectedRequirement");
                    
                }
            }
        }

        private void ValidateTotalRealizedRelativeWorkloadForOtherActivities()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("TotalRealizedRelativeWorkloadForOtherActivities", _error);
        }

        private void ValidateSelectedRelativeWorkload()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("SelectedRelativeWorkload", _error);
        }

        private void ValidateIsSelectedRequirement()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("IsSelectedRequirement", _error);
        }

        #endregion
        private void ValidateContainedRequirements()
        {
            string _error = null; // neither optional nor with constraints
            SetValidationError("ContainedRequirements", _error);
        }
        #endregion
    }
}
