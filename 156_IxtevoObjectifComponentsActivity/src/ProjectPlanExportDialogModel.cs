using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;



#region Codegeneration Ixtevo.Codegeneration.CodeGenerator.Implementations.ViewModelClassGenerator 2.20.2.0 12.09.2025 16:20:33





namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Dialog model for exporting project plans with configuration options
    /// </summary>
    [ViewModel(typeof(ProjectPlanExportDialogData))]
    public class ProjectPlanExportDialogModel:ValidatingViewModel
    {
        #region Collections

        #endregion Collections
        #region Associations
        /// <summary>
        /// Project plan to be exported
        /// </summary>
        private ProjectPlanViewModel _projectPlan;
        /// <summary>
        /// Configuration settings for document generation
        /// </summary>
        private ProjectPlanExportDocumentSettingsModel _documentSettings;
        /// <summary>
        /// Configuration settings specific to Gantt view export
        /// </summary>
        private ProjectPlanExportGanttViewSettingsModel _ganttViewSettings;
        #endregion Associations
        #region Attributes

        #endregion Attributes
        #region Enums
        #endregion Enums




        
        /// <summary>
        /// Gets the display name for the export dialog
        /// </summary>
        public string Name
        {
            // The title names the first plan that is set, checked in the order ProjectPlan,
            // ActivityProjectPlan, OrganizationPlan. When none is set, an empty string is inserted
            // into the localized title.
            get
            {
                // Only one of the three plans decides the title, even if several are set. For
                // example, with both ProjectPlan "Alpha" and OrganizationPlan "Beta" set, "Alpha"
                // is used.
                var projectPlanName = ProjectPlan != null
                    ? ProjectPlan.Name
                    : ActivityProjectPlan != null
                    ? ActivityProjectPlan.Name
                    : OrganizationPlan != null
                    ? OrganizationPlan.Name
                    : string.Empty;

                // The localized "ProjectPlanExportDialog_Title" text is used as the format string,
                // with the plan name as argument {0}.
                return string.Format(LocalizationService.Localize("ProjectPlanExportDialog_Title"), projectPlanName);
            }
        }

        #region Associations
        /// <summary>
        /// Project plan to be exported
        /// </summary>
        public ProjectPlanViewModel ProjectPlan
        {
            get
            {
                return _projectPlan;
            }
            set
            {
                // This is a reference comparison. Assigning the same instance again skips
                // re-parenting, validation and the change notification.
                if (_projectPlan != value)
                {
                    _projectPlan = value;
                    // A null assignment clears the association without touching the previous
                    // child's parent link.
                    if (_projectPlan != null)
                    {
                        _projectPlan.SetParentViewModel(this);
                    }
                    // Validation runs before the notification, so bindings that react to
                    // "ProjectPlan" already see the updated error state.
                    Validate();
                    FirePropertyChanged("ProjectPlan");
                }
            }
        }

        /// <summary>
        /// Handles PropertyChanged events from child ViewModels (currently only ProjectPlan)
        /// and notifies MVVM that the dialog's Name property has also changed
        /// </summary>
        private void OnProjectPlanPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a change of the plan's Name is forwarded, because the dialog title is derived
            // from it. All other property changes are ignored here.
            if (args.PropertyName == "Name")
            {
                FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Configuration settings for document generation
        /// </summary>
        public ProjectPlanExportDocumentSettingsModel DocumentSettings
        {
            get
            {
                return _documentSettings;
            }
            set
            {
                // This is reference equality. Reassigning the same settings instance does not
                // validate again or notify.
                if (_documentSettings != value)
                {
                    _documentSettings = value;
                    if (_documentSettings != null)
                    {
                        _documentSettings.SetParentViewModel(this);
                    }
                    // Validation comes before FirePropertyChanged so listeners read current
                    // errors.
                    Validate();
                    FirePropertyChanged("DocumentSettings");
                }
            }
        }

        /// <summary>
        /// Configuration settings specific to Gantt view export
        /// </summary>
        public ProjectPlanExportGanttViewSettingsModel GanttViewSettings
        {
            get
            {
                return _ganttViewSettings;
            }
            set
            {
                // When the instance is unchanged, nothing is validated or notified.
                if (_ganttViewSettings != value)
                {
                    _ganttViewSettings = value;
                    if (_ganttViewSettings != null)
                    {
                        _ganttViewSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("GanttViewSettings");
                }
            }
        }

        /// <summary>
        /// Activity project plan to be exported
        /// </summary>
        public ActivityProjectPlanViewModel ActivityProjectPlan
        {
            get
            {
                return _activityProjectPlan;
            }
            set
            {
                // When the instance is unchanged, no validation or notification happens.
                if (_activityProjectPlan != value)
                {
                    _activityProjectPlan = value;
                    if (_activityProjectPlan != null)
                    {
                        _activityProjectPlan.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ActivityProjectPlan");
                }
            }
        }

        /// <summary>
        /// Organization plan to be exported
        /// </summary>
        public OrganizationPlanViewModel OrganizationPlan
        {
            get
            {
                return _organizationPlan;
            }
            set
            {
                // When the instance is unchanged, no validation or notification happens.
                if (_organizationPlan != value)
                {
                    _organizationPlan = value;
                    if (_organizationPlan != null)
                    {
                        _organizationPlan.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("OrganizationPlan");
                }
            }
        }
        #endregion Associations

        #region Attributes

        #endregion Attributes

        #region Enums
        #endregion Enums

        #region Constructors
        public ProjectPlanExportDialogModel()
        {
        }
        #endregion Constructors

        #region copy from/to ViewData

        #endregion copy from/to ViewData

        #region queries

        #endregion queries

        #region operations

        #endregion operations

        #region jobs

        #endregion jobs

        #region Validation



        /// <summary>
        /// Validates the ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Every property is re-validated on any association change, not just the one that
            // changed.
            ValidateProjectPlan();
            ValidateDocumentSettings();
            ValidateGanttViewSettings();
            ValidateActivityProjectPlan();
            ValidateOrganizationPlan();
        }

        /// <summary>
        /// Validates the ProjectPlan property.
        /// </summary>
        private void ValidateProjectPlan()
        {
            // No rule rejects any value, so this always clears the error for "ProjectPlan", null
            // included.
            string errorMessage = null;
            SetValidationError("ProjectPlan", errorMessage);
        }

        /// <summary>
        /// Validates the DocumentSettings property.
        /// </summary>
        private void ValidateDocumentSettings()
        {
            // This always clears the "DocumentSettings" error.
            string errorMessage = null;
            SetValidationError("DocumentSettings", errorMessage);
        }

        /// <summary>
        /// Validates the GanttViewSettings property.
        /// </summary>
        private void ValidateGanttViewSettings()
        {
            // This always clears the "GanttViewSettings" error.
            string errorMessage = null;
            SetValidationError("GanttViewSettings", errorMessage);
        }

        /// <summary>
        /// Validates the ActivityProjectPlan property.
        /// </summary>
        private void ValidateActivityProjectPlan()
        {
            // This always clears the "ActivityProjectPlan" error.
            string errorMessage = null;
            SetValidationError("ActivityProjectPlan", errorMessage);
        }

        /// <summary>
        /// Validates the OrganizationPlan property.
        /// </summary>
        private void ValidateOrganizationPlan()
        {
            // This always clears the "OrganizationPlan" error.
            string errorMessage = null;
            SetValidationError("OrganizationPlan", errorMessage);
        }

        /// <summary>
        /// Returns all child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Fields are added even when they are null, so the returned list can hold null entries
            // for unset associations.
            children.Add(_projectPlan);
            children.Add(_documentSettings);
            children.Add(_ganttViewSettings);
            children.Add(_activityProjectPlan);
            children.Add(_organizationPlan);
            return children;
        }

        /// <summary>
        /// Adds a child view model with the specified property name.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The fields are written directly rather than through the property setters. No
            // validation runs and no PropertyChanged is raised for them.
            switch (propertyName)
            {
                case "ProjectPlan":
                    // The cast throws InvalidCastException if the child does not match the type of
                    // the named property.
                    _projectPlan = (ProjectPlanViewModel)childViewModel;
                    break;
                case "DocumentSettings":
                    _documentSettings = (ProjectPlanExportDocumentSettingsModel)childViewModel;
                    break;
                case "GanttViewSettings":
                    _ganttViewSettings = (ProjectPlanExportGanttViewSettingsModel)childViewModel;
                    break;
                case "ActivityProjectPlan":
                    _activityProjectPlan = (ActivityProjectPlanViewModel)childViewModel;
                    break;
                case "OrganizationPlan":
                    _organizationPlan = (OrganizationPlanViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // This runs for every property name, including those handled by the base class. A null
            // childViewModel therefore throws NullReferenceException here.
            childViewModel.SetParentViewModel(this);
        }

        private ActivityProjectPlanViewModel _activityProjectPlan;
        private OrganizationPlanViewModel _organizationPlan;

        #endregion Validation

		#region CopyFromViewData

		/// <summary>
		/// Copies all available data of the modified referenced ViewData object into this ViewModel.
		/// 
		/// This method is intended for writing outdated object data into the existing ViewModel. Only one
		/// level of object nesting can occur, i.e. the referenced ViewData object contains no further ViewData
		/// objects, because only the data of the changed object can be received by the MVVM event system.
		/// Adding and removing of contained ViewData objects is explicitly allowed in this code.
		/// This is the reason, why only one nesting level is evaluated by the method. By using the runtime
		/// type information (RTTI) it is determined, which type of ViewData has been changed. The child objects
		/// are then added or removed in the ViewModel collections. Modified ViewData parts are written to the
		/// ViewModel by a call to the MapFromViewData() method. As usual in this concept, only the data for this
		/// level is transferred.
		/// </summary>
		/// <param name="viewData">data object</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
            // The cast throws InvalidCastException if the data is not a
            // ProjectPlanExportDialogData.
            var viewData1 = (ProjectPlanExportDialogData) viewData;

            // The assignment goes through the setter, so a changed instance is re-parented,
            // validated and announced. A null in the view data clears the association.
            ProjectPlan = viewData1.ProjectPlan != null ? ViewModelFactory.GetOrCreate<ProjectPlanViewModel>(this, viewData1.ProjectPlan) : null;
            // GetOrCreate receives this dialog as parent, and the result is passed through the
            // setter like the other associations.
            DocumentSettings = viewData1.DocumentSettings != null ? ViewModelFactory.GetOrCreate<ProjectPlanExportDocumentSettingsModel>(this, viewData1.DocumentSettings) : null;
            GanttViewSettings = viewData1.GanttViewSettings != null ? ViewModelFactory.GetOrCreate<ProjectPlanExportGanttViewSettingsModel>(this, viewData1.GanttViewSettings) : null;
            ActivityProjectPlan = viewData1.ActivityProjectPlan != null ? ViewModelFactory.GetOrCreate<ActivityProjectPlanViewModel>(this, viewData1.ActivityProjectPlan) : null;
            OrganizationPlan = viewData1.OrganizationPlan != null ? ViewModelFactory.GetOrCreate<OrganizationPlanViewModel>(this, viewData1.OrganizationPlan) : null;
		}

		#endregion

		#region CopyToViewData

		/// <summary>
		/// Updates the modified referenced ViewData object with the current ViewModel data. 
		///
		/// This method is not intended for general use.
		/// It is used to update the associated ViewData object with the current ViewModel data.
		/// .
		/// </summary>
		/// <param name="viewData">data object</param>
		protected override void CopyToViewData(ViewData viewData)
		{
            var viewData1 = (ProjectPlanExportDialogData) viewData;

            // A null association is written as null, so the view data mirrors the unset state.
            viewData1.ProjectPlan = ProjectPlan != null ? ProjectPlan.GetViewData<ProjectPlanViewData>() : null;
            viewData1.DocumentSettings = DocumentSettings != null ? DocumentSettings.GetViewData<ProjectPlanExportDocumentSettingsData>() : null;
            viewData1.GanttViewSettings = GanttViewSettings != null ? GanttViewSettings.GetViewData<ProjectPlanExportGanttViewSettingsData>() : null;
            viewData1.ActivityProjectPlan = ActivityProjectPlan != null ? ActivityProjectPlan.GetViewData<ActivityProjectPlanViewData>() : null;
            viewData1.OrganizationPlan = OrganizationPlan != null ? OrganizationPlan.GetViewData<OrganizationPlanViewData>() : null;
		}

		#endregion

		#region Query conversation object related methods
		#endregion

		#region Observer related methods

        /// <summary>
        /// Gets enumeration of ids of entities, that are be observed by this ViewModel. If changes on these
        /// entities are fired by the platform, the FireUpdateView(UpdateInfo updateInfo) method will be called
        /// by the platform.
        /// </summary>
	    protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An entity without an id yields an empty sequence, so no entity changes are observed
            // for it.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
		#endregion

		#region ProxyMethods
		#endregion

    }
}

#endregion



#region Codegeneration Ixtevo.Codegeneration.CodeGenerator.Implementations.ViewModelClassGenerator 2.20.2.0 12.09.2025 16:20:34























namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Query of the Kanban boards
    /// </summary>
    [ViewModel(typeof(QueryKanbanBoardsViewData))]
    public class QueryKanbanBoardsViewModel:ValidatingViewModel
    {
        #region Collections

        /// <summary>
        /// Exposed Kanban boards
        /// </summary>
        public ReadOnlyObservableCollection<KanbanBoardViewModel> KanbanBoardViews
        {
            get; private set;
        }

        private readonly ViewModelCollection<KanbanBoardViewModel> _kanbanBoardViews = new ViewModelCollection<KanbanBoardViewModel>();

        /// <summary>
        /// Creates a new child view model and puts it to the KanbanBoardViews collection.
        /// </summary>
        /// <param name="localInitialization">If true, InitNew will be executed on ViewModel otherwise
        ///                                   InitViewModel will be called
        /// </param>
        /// <returns>New created ViewModel</returns>
        public KanbanBoardViewModel CreateItemInKanbanBoardViews(bool localInitialization)
        {
            // The two branches differ in how the new board model is initialized. Either way the
            // model is added to the collection.
            KanbanBoardViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new KanbanBoardViewModel();
                // The board is initialized with this query's EntityId and with this model as its
                // parent.
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                // The board model is obtained from ViewModelService with this model as parent.
                viewModel = ViewModelService.InitViewModel<KanbanBoardViewModel>(this, 0, null);
            }
            // This overload receives the owner, unlike the single-argument Add used in AddChild.
            _kanbanBoardViews.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes the specified item from the collection KanbanBoardViews.
        /// </summary>
        /// <param name="item">item to remove</param>
        public void RemoveItemFromKanbanBoardViews(KanbanBoardViewModel item)
        {
            // Removal goes through the private collection. The public read-only view reflects it
            // because it wraps the same collection.
            _kanbanBoardViews.Remove(item);
        }

        #endregion Collections

        #region Constructors

        public QueryKanbanBoardsViewModel()
        {
            // The read-only wrapper is created once over the private collection. Callers see every
            // later add and remove but cannot modify it themselves.
            KanbanBoardViews = new ReadOnlyObservableCollection<KanbanBoardViewModel>(_kanbanBoardViews);
        }
        #endregion Constructors

        #region copy from/to ViewData

        #endregion copy from/to ViewData

        #region Validation



        /// <summary>
        /// Validates the ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Only the collection property is validated, and no rule rejects any value.
            ValidateKanbanBoardViews();
        }

        
        /// <summary>
        /// Validates the KanbanBoardViews property.
        /// </summary>
        private void ValidateKanbanBoardViews()
        {
            string errorMessage = null;
            // This always clears the "KanbanBoardViews" error, including when the collection is
            // empty.
            SetValidationError("KanbanBoardViews", errorMessage);
        }

        /// <summary>
        /// Returns all child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Every board is included as a child. An empty collection adds nothing.
            children.AddRange(_kanbanBoardViews.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds a child view model with the specified property name.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "KanbanBoardViews":
                    // The cast throws InvalidCastException for a child that is not a
                    // KanbanBoardViewModel.
                    _kanbanBoardViews.Add((KanbanBoardViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // This is applied to every child, including those passed to the base class, so a null
            // child throws NullReferenceException here.
            childViewModel.SetParentViewModel(this);
        }

        #endregion Validation

		#region CopyFromViewData

		/// <summary>
		/// Copies all available data of the modified referenced ViewData object into this ViewModel.
		/// 
		/// This method is intended for writing outdated object data into the existing ViewModel. Only one
		/// level of object nesting can occur, i.e. the referenced ViewData object contains no further ViewData
		/// objects, because only the data of the changed object can be received by the MVVM event system.
		/// Adding and removing of contained ViewData objects is explicitly allowed in this code.
		/// This is the reason, why only one nesting level is evaluated by the method. By using the runtime
		/// type information (RTTI) it is determined, which type of ViewData has been changed. The child objects
		/// are then added or removed in the ViewModel collections. Modified ViewData parts are written to the
		/// ViewModel by a call to the MapFromViewData() method. As usual in this concept, only the data for this
		/// level is transferred.
		/// </summary>
		/// <param name="viewData">data object</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
            // The cast throws InvalidCastException if the data is not a QueryKanbanBoardsViewData.
            var viewData1 = (QueryKanbanBoardsViewData) viewData;

            // The collection is synchronized with the view data's boards and this model is passed
            // as owner.
            _kanbanBoardViews.CopyFromViewDataCollection(this, viewData1.KanbanBoardViews);
		}

		#endregion

		#region CopyToViewData

		/// <summary>
		/// Updates the modified referenced ViewData object with the current ViewModel data. 
		///
		/// This method is not intended for general use.
		/// It is used to update the associated ViewData object with the current ViewModel data.
		/// .
		/// </summary>
		/// <param name="viewData">data object</param>
		protected override void CopyToViewData(ViewData viewData)
		{
		    var viewData1 = (QueryKanbanBoardsViewData) viewData;

            // The view data's board list is replaced with one built from the current collection.
            viewData1.KanbanBoardViews = _kanbanBoardViews.GetViewDataCollection<KanbanBoardViewData>();
		}

		#endregion

		#region Query conversation object related methods
		#endregion

		#region Observer related methods

        /// <summary>
        /// Gets enumeration of ids of entities, that are be observed by this ViewModel. If changes on these
        /// entities are fired by the platform, the FireUpdateView(UpdateInfo updateInfo) method will be called
        /// by the platform.
        /// </summary>
	    protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An entity without an id yields nothing, so no updates are observed for it.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
		#endregion

		#region ProxyMethods
		#endregion

    }
}

#endregion
