/*
 * Holds the editable and display state of one activity row in requirements scheduling, together
 * with its child relationship rows, optional view settings, and free-form extra values.
 * CopyFromViewData fills the state from a RequirementsSchedulingActivityViewData through the
 * property setters. CopyToViewData writes back only the settable subset. Most setters run the full
 * Validate pass, then raise a change for the property and for "Item[]", so bindings that go
 * through the string indexer refresh too. The constructor wraps the child list, builds
 * SubElements, and starts observing the children, in that order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this class with RequirementsSchedulingActivityViewData.
    /// CopyFromViewData and CopyToViewData cast their argument to that type, so any other view data
    /// type throws InvalidCastException there.
    /// </summary>
    [ViewModel(typeof(RequirementsSchedulingActivityViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class RequirementsSchedulingActivityViewModel : ValidatingViewModel
    {
        //~ Methods ..............................................................................................................

        #region It is not allowed to change the content as the modifications will get lost

        #region Public

        #region Public Properties

        private WorkloadUnit					_workloadUnit;
        /// <summary>
        /// Backing fields for the scalar properties below. They are written only through the
        /// setters, except where the indexer or AddChild reach a field directly.
        /// </summary>
        private Int64								_workload;
        private String		_identifier;
        private Int64								_fixedPlannedWorkload;
        private Int64								_workloadFromRequirements;
        private String							_name;
        private String						_stereoTypeName;
        private Byte[]						_currentStateIcon;
        private String					_currentStateName;
        private EntityId						_projectId;
        private EntityId						_stereoTypeId;
        private EntityId						_currentStateId;
        /// <summary>
        /// Owns the relationship child rows. The constructor wraps it read-only as
        /// ActivityRealizeReqRships, and it is also fed to ObserveChildren, GetChildren and
        /// GetTreeGridChildRows.
        /// </summary>
        private readonly ViewModelCollection<RequirementsSchedulingActivityRealizeReqRshipViewModel> _activityRealizeReqRships = new ViewModelCollection<RequirementsSchedulingActivityRealizeReqRshipViewModel>();
        /// <summary>
        /// A second list filled from the same view data collection in CopyFromViewData, typed as
        /// plain ViewModel. It is the list that InitSubElements plugs into SubElements.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _activityRealizeReqRshipsViewModels = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Stays null until CopyFromViewData assigns it or the indexer's default branch creates it
        /// on first write.
        /// </summary>
        private Dictionary<String, object>			_additionalValues;
		
        public WorkloadUnit WorkloadUnit
	    { 
		    get
		    {
			    return _workloadUnit;
		    }

		    set
		    {
			    // Change-only guard: assigning the current value does nothing. A real change runs
			    // the full Validate pass and then raises "Item[]" as well, so a binding such as
			    // Item[WorkloadUnit] refreshes along with a direct binding.
			    if (_workloadUnit != value)
			    {
				    _workloadUnit = value;
				    Validate();
                    FirePropertyChanged("WorkloadUnit");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        public Int64 Workload
	    { 
		    get
		    {
			    return _workload;
		    }

		    set
		    {
			    if (_workload != value)
			    {
				    _workload = value;
				    Validate();
                    FirePropertyChanged("Workload");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        /// <summary>
        /// The setter is internal and skips Validate. The value arrives only from CopyFromViewData,
        /// is not written back in CopyToViewData, and the indexer setter does not route to it.
        /// </summary>
        public String Identifier
	    { 
		    get
		    {
			    return _identifier;
		    }

		    internal set
		    {
			    if (_identifier != value)
			    {
				    _identifier = value;
                    FirePropertyChanged("Identifier");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        public Int64 FixedPlannedWorkload
	    { 
		    get
		    {
			    return _fixedPlannedWorkload;
		    }

		    set
		    {
			    if (_fixedPlannedWorkload != value)
			    {
				    _fixedPlannedWorkload = value;
				    Validate();
                    FirePropertyChanged("FixedPlannedWorkload");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        public Int64 WorkloadFromRequirements
	    { 
		    get
		    {
			    return _workloadFromRequirements;
		    }

		    set
		    {
			    if (_workloadFromRequirements != value)
			    {
				    _workloadFromRequirements = value;
				    Validate();
                    FirePropertyChanged("WorkloadFromRequirements");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        public String Name
	    { 
		    get
		    {
			    return _name;
		    }

		    set
		    {
			    if (_name != value)
			    {
				    _name = value;
				    Validate();
                    FirePropertyChanged("Name");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        /// <summary>
        /// Display-only value copied from view data. The internal setter skips Validate, and
        /// CopyToViewData never writes it back.
        /// </summary>
        public String StereoTypeName
	    { 
		    get
		    {
			    return _stereoTypeName;
		    }

		    internal set
		    {
			    if (_stereoTypeName != value)
			    {
				    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        public Byte[] CurrentStateIcon
	    { 
		    get
		    {
			    return _currentStateIcon;
		    }

		    internal set
		    {
			    // Byte arrays compare by reference here. A new array with identical bytes still
			    // counts as a change and raises both notifications.
			    if (_currentStateIcon != value)
			    {
				    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        /// <summary>
        /// Display-only, like StereoTypeName: internal setter, no Validate, not written back.
        /// </summary>
        public String CurrentStateName
	    { 
		    get
		    {
			    return _currentStateName;
		    }

		    internal set
		    {
			    if (_currentStateName != value)
			    {
				    _currentStateName = value;
                    FirePropertyChanged("CurrentStateName");
		            FirePropertyChanged("Item[]");
			    }
		    }
	    }
	
        public EntityId ProjectId
	    { 
		    get
		    {
			    return _projectId;
		    }

		    set
		    {
			    // Unlike the scalar setters, the new id is stored and validated even when it
			    // equals the old one. "Item[]" is raised every time. "ProjectId" is raised only
			    // when the old value was null and the new one is not, or when a non-null old
			    // value's EqualsIgnoreVersion reports the new one as different. A null-to-null
			    // assignment therefore raises only "Item[]".
			    EntityId oldValue = _projectId;
				_projectId = value;
				Validate();
				if (oldValue == null && _projectId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId))
				{
                    FirePropertyChanged("ProjectId");
				}
                FirePropertyChanged("Item[]");
		    }
	    }
	
        public EntityId StereoTypeId
	    { 
		    get
		    {
			    return _stereoTypeId;
		    }

		    set
		    {
			    // Same rule as ProjectId: always stored, validated and "Item[]" raised.
			    // "StereoTypeId" is raised only when EqualsIgnoreVersion (or a null-to-value step)
			    // shows a change.
			    EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
                    FirePropertyChanged("StereoTypeId");
				}
                FirePropertyChanged("Item[]");
		    }
	    }
	
        public EntityId CurrentStateId
	    { 
		    get
		    {
			    return _currentStateId;
		    }

		    set
		    {
			    // Same rule as ProjectId, applied to the current state id.
			    EntityId oldValue = _currentStateId;
				_currentStateId = value;
				Validate();
				if (oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
				{
                    FirePropertyChanged("CurrentStateId");
				}
                FirePropertyChanged("Item[]");
		    }
	    }
	
      /// <summary>
      /// Assigned once in the constructor as a read-only view over _activityRealizeReqRships.
      /// Callers change the contents only through the Create and Remove methods below.
      /// </summary>
      public ReadOnlyObservableCollection<RequirementsSchedulingActivityRealizeReqRshipViewModel> ActivityRealizeReqRships { get; private set; }

      /// <summary>
      /// With localInitialization true, the row is constructed directly and InitNew receives this
      /// row's EntityId and this view model. Otherwise ViewModelService.InitViewModel builds it
      /// with this as parent. Either way it goes into the list behind ActivityRealizeReqRships
      /// only. SubElements reads the separate list that CopyFromViewData fills.
      /// </summary>
      public RequirementsSchedulingActivityRealizeReqRshipViewModel CreateItemInActivityRealizeReqRships(bool localInitialization)
      {
        RequirementsSchedulingActivityRealizeReqRshipViewModel newItem;

        if (localInitialization)
        {
          newItem = new RequirementsSchedulingActivityRealizeReqRshipViewModel();
          newItem.InitNew(EntityId, this);
        }
        else
        {
          newItem = ViewModelService.InitViewModel<RequirementsSchedulingActivityRealizeReqRshipViewModel>(this, 0, null);
        }

        _activityRealizeReqRships.Add(this, newItem);
        return newItem;
      }
      
       public void RemoveItemFromActivityRealizeReqRships(RequirementsSchedulingActivityRealizeReqRshipViewModel item)
       {
           // Touches only the list behind ActivityRealizeReqRships, not the second list used by
           // SubElements.
           _activityRealizeReqRships.Remove(item);
       }
        /// <summary>
        /// This is a dictionary containing data that is not captured within RequirementsSchedulingActivityViewModel. This dictionary will be loaded and saved with the RequirementsSchedulingActivityViewData. 
        /// External component can put data into this dictionary and load it to/from database.
        /// By default, all presentation data is stored in this dictionary. e.g. elements of a ContainerMatrix
        /// </summary>
        public Dictionary<String, object> AdditionalValues
        {
            get { return _additionalValues; }
			
		    // Only CopyFromViewData goes through this setter. The indexer's default branch writes
		    // _additionalValues directly, so it neither validates nor raises "AdditionalValues".
		    private set
		    {
			    if (_additionalValues != value)
			    {
				    _additionalValues = value;

					Validate();
					FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
			    }
            }
        }

        /// <summary>
        /// This indexer can be used to save and load additional data directly within RequirementsSchedulingActivityViewModel without storing it within the RequirementsSchedulingActivityViewData.
        /// External component can put data into the RequirementsSchedulingActivityViewModel instance by using this dictionary and save/load it without touching the core model
        /// From within XAML you can access data that is stored within the AdditionalValues dictionary using a binding. e.g. {Binding Item[Color]}
        /// </summary>
        /// <param name="index">A string array of indices. Each index must either be the name of a property of the class or refer to an item of the AdditionalValues dictionary.</param>
        /// <returns>Returns the value</returns>
        public object this[string index]
        {
            get
            {
                // Dictionary entries take priority over real properties. If AdditionalValues holds
                // a key "Name", this[Name] returns that entry, not the Name property.
                if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];

                // Property names are matched exactly, with case, as ordinal string compares.
                switch (index)
                {
                    case "WorkloadUnit":
                        return WorkloadUnit;
                    case "Workload":
                        return Workload;
                    case "Identifier":
                        return Identifier;
                    case "FixedPlannedWorkload":
                        return FixedPlannedWorkload;
                    case "WorkloadFromRequirements":
                        return WorkloadFromRequirements;
                    case "Name":
                        return Name;
                    case "StereoTypeName":
                        return StereoTypeName;
                    case "CurrentStateIcon":
                        return CurrentStateIcon;
                    case "CurrentStateName":
                        return CurrentStateName;
                    case "ProjectId":
                        return ProjectId;
                    case "StereoTypeId":
                        return StereoTypeId;
                    case "CurrentStateId":
                        return CurrentStateId;
				    case "IsSourceActivity":
					    return IsSourceActivity;
				    case "Position":
					    return Position;
				    case "StereoTypeHierarchy":
					    return StereoTypeHierarchy;
				    case "TimeStamp":
					    return TimeStamp;
				    case "CanNavigateToOtherViews":
					    return CanNavigateToOtherViews;

                    // Names missing from this switch return null unless present in the dictionary.
                    // That includes ContainsRelatedItem and ViewSettings.
                    default:
                        return null; // Unknown property name
                }
            }
            set
            {
                // The setter does not look at the dictionary first. Known names go to the property
                // setters through direct casts. A boxed int is not a boxed Int64, so
                // this["Workload"] = 5 throws InvalidCastException, and a null value for an Int64
                // or Boolean name throws NullReferenceException.
                switch (index)
                {
                    case "WorkloadUnit":
                        WorkloadUnit = (WorkloadUnit)value;
                        break;
                    case "Workload":
                        Workload = (Int64)value;
                        break;
                    case "FixedPlannedWorkload":
                        FixedPlannedWorkload = (Int64)value;
                        break;
                    case "WorkloadFromRequirements":
                        WorkloadFromRequirements = (Int64)value;
                        break;
                    case "Name":
                        Name = (String)value;
                        break;
                    case "ProjectId":
                        ProjectId = (EntityId)value;
                        break;
                    case "StereoTypeId":
                        StereoTypeId = (EntityId)value;
                        break;
                    case "CurrentStateId":
                        CurrentStateId = (EntityId)value;
                        break;
				    case "IsSourceActivity":
					    IsSourceActivity = (Boolean)value;
					    break;
				    case "Position":
					    Position = (Int64)value;
					    break;
				    case "StereoTypeHierarchy":
					    StereoTypeHierarchy = (String)value;
					    break;
				    case "CanNavigateToOtherViews":
					    CanNavigateToOtherViews = (Boolean)value;
					    break;

                    // Unknown names, and the read-only ones (Identifier, StereoTypeName,
                    // CurrentStateIcon, CurrentStateName, TimeStamp), land here. After such a
                    // write, the getter returns the dictionary entry rather than the property,
                    // because the dictionary is checked first.
                    default:
                        if (_additionalValues == null)
                            _additionalValues = new Dictionary<String, object>();
                        // An existing key is overwritten, not duplicated.
                        _additionalValues[index] = value;
                        // Firing a property changed event is required in case the presentation data was loaded from or saved to the AdditionalValues dictionary.
                        // In this case the presentation data will be serialized with the view data and thus the changes need to be communicated to the view data.
                        FirePropertyChanged("Item[]");
                        break;
                }
            }
        }

        /// <summary>
        /// Filled by AddChild under "AdditionalChildRows" and by CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows 
        {
            get
            {
                // A new read-only wrapper is built on every read, so two reads return different
                // objects over the same list.
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        /// <summary>
        /// Returns the counterparts of the AdditionalChildRows collections for a TreeGrid.
        /// The children of collections will be summed up in the TreeGrid, but are not seen individually.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            // Lists the relationship rows first, then the additional rows. The view settings child
            // is left out, unlike in GetChildren.
            var result = new List<ViewModel>();
            // Add custom collections

            result.AddRange(_activityRealizeReqRships.Cast<ViewModel>());
            result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return result;
        }

        #endregion

        #region Init

        /// <summary>
        /// ActivityRealizeReqRships must be wrapped before anything touches it. InitSubElements
        /// relies on the field initializer having already created
        /// _activityRealizeReqRshipsViewModels. ObserveChildren is given only the relationship
        /// list.
        /// </summary>
        public RequirementsSchedulingActivityViewModel()
        { 
            ActivityRealizeReqRships = new ReadOnlyObservableCollection<RequirementsSchedulingActivityRealizeReqRshipViewModel>(_activityRealizeReqRships);
            InitSubElements();
            ObserveChildren(_activityRealizeReqRships);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs every per-property validator, and nearly every setter calls it, so one property
        /// change revalidates all names. To add a rule, put it in the matching Validate method so
        /// it takes part in this pass.
        /// </summary>
        protected override void Validate()
	    {
        ValidateWorkloadUnit();
        ValidateWorkload();
        ValidateIdentifier();
        ValidateFixedPlannedWorkload();
        ValidateWorkloadFromRequirements();
        ValidateName();
        ValidateStereoTypeName();
        ValidateCurrentStateIcon();
        ValidateCurrentStateName();
        ValidateProjectId();
        ValidateStereoTypeId();
        ValidateCurrentStateId();
        ValidateActivityRealizeReqRships();
        ValidateAdditionalValues();
        ValidateIsSourceActivity();
        ValidatePosition();
        ValidateStereoTypeHierarchy();
		    ValidateContainsRelatedItem();
        ValidateViewSettings();
        ValidateTimeStamp();
        ValidateCanNavigateToOtherViews();
	    }
	
   
        /// <summary>
        /// Each validator passes a null error for its property name to SetValidationError. This is
        /// the place to compute an error string for a check.
        /// </summary>
        private void ValidateWorkloadUnit()
        {
           string error = null;
           SetValidationError("WorkloadUnit", error);
        }
   
        private void ValidateWorkload()
        {
           string error = null;
           SetValidationError("Workload", error);
        }
        
        private void ValidateIdentifier()
        {
           string error = null;
           SetValidationError("Identifier", error);
        }
   
        private void ValidateFixedPlannedWorkload()
        {
           string error = null;
           SetValidationError("FixedPlannedWorkload", error);
        }
   
        private void ValidateWorkloadFromRequirements()
        {
           string error = null;
           SetValidationError("WorkloadFromRequirements", error);
        }
   
        private void ValidateName()
        {
           string error = null;
           SetValidationError("Name", error);
        }
   
        private void ValidateStereoTypeName()
        {
           string error = null;
           SetValidationError("StereoTypeName", error);
        }
        
        private void ValidateCurrentStateIcon()
        {
           string error = null;
           SetValidationError("CurrentStateIcon", error);
        }
   
        private void ValidateCurrentStateName()
        {
           string error = null;
           SetValidationError("CurrentStateName", error);
        }
   
        private void ValidateProjectId()
        {
           string error = null;
           SetValidationError("ProjectId", error);
        }
   
        private void ValidateStereoTypeId()
        {
           string error = null;
           SetValidationError("StereoTypeId", error);
        }
   
        private void ValidateCurrentStateId()
        {
           string error = null;
           SetValidationError("CurrentStateId", error);
        }
        
        private void ValidateActivityRealizeReqRships()
        {
           string error = null;
           SetValidationError("ActivityRealizeReqRships", error);
        }
      
        private void ValidateAdditionalValues()
        {
           string error = null;
           SetValidationError("AdditionalValues", error);
        }
        
        #endregion
        #region ViewModel overrides

        /// <summary>
        /// Extends the base list with the relationship rows, the settings child and the additional
        /// rows. _viewSettings is added without a null check, so the list holds a null entry when
        /// no settings are present.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            
            // Add simple viewData collections

            result.AddRange(_activityRealizeReqRships.Cast<ViewModel>());
            result.Add(_viewSettings);
            result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return result;
        }
        
        /// <summary>
        /// Routes a child to its slot by property name. "ViewSettings" writes the field directly,
        /// bypassing the setter's Validate and change event. SetParentViewModel runs after the
        /// switch for every branch, including the base fallback.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
            
            case "ActivityRealizeReqRships":
                _activityRealizeReqRships.Add((RequirementsSchedulingActivityRealizeReqRshipViewModel)childViewModel);
                break;
            
            case "ViewSettings":
                _viewSettings = (RequirementsSchedulingActivitySettingsViewModel)childViewModel;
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

        /// <summary>
        /// Every value goes through its property setter, so each one triggers Validate and
        /// notifications. Seventeen scalar assignments means seventeen or more full validation
        /// passes per copy.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (RequirementsSchedulingActivityViewData)viewData;
            WorkloadUnit = typedViewData.WorkloadUnit;
            Workload = typedViewData.Workload;
            Identifier = typedViewData.Identifier;
            FixedPlannedWorkload = typedViewData.FixedPlannedWorkload;
            WorkloadFromRequirements = typedViewData.WorkloadFromRequirements;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            CurrentStateIcon = typedViewData.CurrentStateIcon;
            CurrentStateName = typedViewData.CurrentStateName;
            ProjectId = typedViewData.ProjectId;
            StereoTypeId = typedViewData.StereoTypeId;
            CurrentStateId = typedViewData.CurrentStateId;
            IsSourceActivity = typedViewData.IsSourceActivity;
            Position = typedViewData.Position;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            TimeStamp = typedViewData.TimeStamp;
            CanNavigateToOtherViews = typedViewData.CanNavigateToOtherViews;
           // Rebuilds the relationship rows from the view data collection, passing this as parent.
           _activityRealizeReqRships.CopyFromViewDataCollection(this, typedViewData.ActivityRealizeReqRships);
            // Settings come from ViewModelFactory.GetOrCreate when the view data carries them. A
            // missing entry clears ViewSettings to null.
            ViewSettings = typedViewData.ViewSettings != null ? ViewModelFactory.GetOrCreate <RequirementsSchedulingActivitySettingsViewModel>(this, typedViewData.ViewSettings) : null;
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
            AdditionalValues = typedViewData.AdditionalValues;
            // The same view data collection is copied a second time into the list that backs
            // SubElements.
            _activityRealizeReqRshipsViewModels.CopyFromViewDataCollection(this, typedViewData.ActivityRealizeReqRships);
        }
        
        /// <summary>
        /// Only the settable subset is written back: workload values, name, ids, relationship rows,
        /// settings and AdditionalValues. Identifier, StereoTypeName, the state icon and name,
        /// IsSourceActivity, Position, StereoTypeHierarchy, TimeStamp, CanNavigateToOtherViews,
        /// ContainsRelatedItem and AdditionalChildRows are not.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // When this method is called the whole ViewData tree of this ViewModel tree node is created using ViewData constructors.
            var typedViewData = (RequirementsSchedulingActivityViewData)viewData;
            typedViewData.WorkloadUnit = WorkloadUnit;
            typedViewData.Workload = Workload;
            typedViewData.FixedPlannedWorkload = FixedPlannedWorkload;
            typedViewData.WorkloadFromRequirements = WorkloadFromRequirements;
            typedViewData.Name = Name;
            typedViewData.ProjectId = ProjectId;
            typedViewData.StereoTypeId = StereoTypeId;
            typedViewData.CurrentStateId = CurrentStateId;
              typedViewData.ActivityRealizeReqRships = _activityRealizeReqRships.GetViewDataCollection<RequirementsSchedulingActivityRealizeReqRshipViewData>();
            typedViewData.ViewSettings = ViewSettings != null ? ViewSettings.GetViewData<RequirementsSchedulingActivitySettingsViewData>() : null;
            // Hands over the dictionary reference held here. A null dictionary stays null.
            typedViewData.AdditionalValues = AdditionalValues;
        }
        
        /// <summary>
        /// A lazy iterator that yields each non-null id in a fixed order: own EntityId, project,
        /// stereotype, current state. With only EntityId and ProjectId set, it yields two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (ProjectId != null)
                yield return ProjectId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (CurrentStateId != null)
                yield return CurrentStateId;
        }
        
		#endregion

		#endregion
		#endregion

		/// <summary>
		/// Backing fields for IsSourceActivity and Position. Both are reachable through the indexer
		/// but are not written back in CopyToViewData.
		/// </summary>
		private Boolean						_isSourceActivity;
		private Int64						_position;

		#region Public

		#region Public Properties
		
		/// <summary>
		/// Same change-only pattern as the workload setters: Validate, then the property name and
		/// "Item[]".
		/// </summary>
		public Boolean IsSourceActivity
		{
			get
			{
				return _isSourceActivity;
			}

			set
			{
				if (_isSourceActivity != value)
				{
					_isSourceActivity = value;
					Validate();
					FirePropertyChanged("IsSourceActivity");
                    FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Copied from view data and settable through the indexer as an Int64. Not written back in
		/// CopyToViewData.
		/// </summary>
		public Int64 Position
		{
			get
			{
				return _position;
			}

			set
			{
				if (_position != value)
				{
					_position = value;
					Validate();
					FirePropertyChanged("Position");
                    FirePropertyChanged("Item[]");
				}
			}
		}

		#endregion

		#region Init
		#endregion

		#region Validation

		
		
        private void ValidateIsSourceActivity()
        {
           string error = null;
           SetValidationError("IsSourceActivity", error);
        }
   
        private void ValidatePosition()
        {
           string error = null;
           SetValidationError("Position", error);
        }
        /// <summary>
        /// Backing field for StereoTypeHierarchy, which is copied in and settable through the
        /// indexer but not written back.
        /// </summary>
        private String _stereoTypeHierarchy;

        #region Public

        #region Public Methods
        
		#endregion
		#endregion
	

    
		
		#region Public Properties
		
		public String StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}

			set
			{
				// Change-only guard. A real change runs Validate and raises both notifications.
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
				}
			}
		}
		
	
		#endregion


		#region Validation

        private void ValidateStereoTypeHierarchy()
        {
           string error = null;
           SetValidationError("StereoTypeHierarchy", error);
        }
#endregion
#endregion
#endregion

private Boolean containsRelatedItem;

    #region Public

	#region Public Properties

/// <summary>
/// Unlike the other properties, it is set nowhere in this class's copy logic, is absent from the
/// indexer, and does not raise "Item[]". Bindings through Item[ContainsRelatedItem] read only the
/// dictionary.
/// </summary>
public Boolean ContainsRelatedItem
    {
        get
        {
            return containsRelatedItem;
        }
        set
        {
            if (containsRelatedItem == value)
                return;

            containsRelatedItem = value;
            Validate();

            FirePropertyChanged("ContainsRelatedItem");
        }
    }


#endregion

#region Validation

private void ValidateContainsRelatedItem()
   {
      string error = null;

      SetValidationError("ContainsRelatedItem", error);
   }

#endregion


    #endregion
    /// <summary>
    /// Set either through the ViewSettings setter or directly by AddChild.
    /// </summary>
    private RequirementsSchedulingActivitySettingsViewModel _viewSettings;

		#region Public

		#region Public Properties
		
		public RequirementsSchedulingActivitySettingsViewModel ViewSettings 
		{
			get 
			{ 
				return _viewSettings; 
			}

			set
			{
				if (_viewSettings != value)
				{
					// The parent link is set only for a non-null value. Clearing to null leaves
					// the old settings object's parent untouched.
					_viewSettings = value;
					if (_viewSettings != null)
					{
						_viewSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ViewSettings");
				}
			}
		}
		#endregion

		#region Public Methods

        /// <summary>
        /// Delegates to BacklogGridSettingsHandler with the current settings, which may be null.
        /// </summary>
        public Dictionary<string, double?> GetColumnWidths()
        {
            return BacklogGridSettingsHandler.GetColumnWidths(ViewSettings);
        }

        public void SetColumnWidth(double columnWidth, string columnKey)
        {
            // Passes the parent view model along with this row's settings and the new width for
            // the given column key.
            BacklogGridSettingsHandler.SetColumnWidth(ParentViewModel, ViewSettings, columnWidth, columnKey);
        }

		#endregion

		#region Validation

		private void ValidateViewSettings()
		{
			string error = null;
			SetValidationError("ViewSettings", error);
		}
		#endregion

		#endregion

		#region Options for Matrices and Report sources...

		private ObservableCompositeListExt _subElements;
		/// <summary>
		/// The composite list holds only _activityRealizeReqRshipsViewModels, so it reflects the
		/// rows from the last CopyFromViewData.
		/// </summary>
		public ObservableCompositeListExt SubElements
		{
			get
			{
				return _subElements;
			}
		}

		/// <summary>
		/// Called once from the constructor. Its change notification therefore fires during
		/// construction, before any listener outside the object could have subscribed.
		/// </summary>
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeListExt();
			_subElements.AddList(_activityRealizeReqRshipsViewModels);
			FirePropertyChanged("SubElements");
		}

		#endregion
		private DateTime						_timeStamp;

		#region Public

		#region Public Properties

		/// <summary>
		/// Copied from view data and readable through the indexer. The internal setter skips
		/// Validate, and the value is not written back.
		/// </summary>
		public DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}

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

		#endregion
		#region Validation

		private void ValidateTimeStamp()
		{
			String error = null;
			SetValidationError("TimeStamp", error);
		}
		#endregion

		#endregion
		private Boolean _canNavigateToOtherViews;

		#region Public

		#region Public Properties

		/// <summary>
		/// Change-only pattern with Validate and both notifications. Settable through the indexer
		/// as a Boolean, but not written back in CopyToViewData.
		/// </summary>
		public Boolean CanNavigateToOtherViews
		{
			get
			{
				return _canNavigateToOtherViews;
			}

			set
			{
				if (_canNavigateToOtherViews != value)
				{
					_canNavigateToOtherViews = value;
					Validate();
					FirePropertyChanged("CanNavigateToOtherViews");
                    FirePropertyChanged("Item[]");
				}
			}
		}

		#endregion

		#region Validation

		private void ValidateCanNavigateToOtherViews()
		{
			String error = null;
			SetValidationError("CanNavigateToOtherViews", error);
		}
		#endregion

		#endregion
    }
}
