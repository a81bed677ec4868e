/*
 * Backs a dialog for earned-value calculation settings: the chosen calculation mode, an optional
 * planning revision point id and a project id, together with a list of plan revision view models
 * to choose from. Each scalar setter revalidates and notifies only its own property name, since
 * this model has no indexer. CopyFromViewData loads the settings and rebuilds the revision list.
 * CopyToViewData writes the three scalar settings back. GetObservedEntityIds reports both the
 * dialog's own id and the project id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(EarnedValueCalculationSettingsDialogData))]
	public class EarnedValueCalculationSettingsDialogModel : ValidatingViewModel
	{
		#region Fields

		private EarnedValueCalculationMode _earnedValueCalculationMode;
		private long? _planningRevisionPointId;
		private EntityId _projectId;
		
		#endregion

		#region Collections

        /// <summary>
        /// The revision points offered by the dialog, exposed through the read-only
        /// ProjectPlanRevisionPoints wrapper.
        /// </summary>
        private readonly ViewModelCollection<ProjectPlanRevisionViewModel> _projectPlanRevisionPoints = new ViewModelCollection<ProjectPlanRevisionViewModel>();
        #endregion

		#region Initialization

        public EarnedValueCalculationSettingsDialogModel()
        {
            // Wraps the private list so bindings see its changes while outside code cannot modify
            // it directly.
            this.ProjectPlanRevisionPoints = new ReadOnlyObservableCollection<ProjectPlanRevisionViewModel>(this._projectPlanRevisionPoints);
        }

		#endregion

		#region Properties

        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueCalculationMode EarnedValueCalculationMode
        {
            get
            {
                return _earnedValueCalculationMode;
            }
            set
            {
               
                // Enum comparison by value means reassigning the current mode skips validation and
                // notification.
                if (_earnedValueCalculationMode != value)
                {
                    Ixtevo.Objectif.Components.EntityComponent.EntityEnums.EarnedValueCalculationMode oldValue = _earnedValueCalculationMode;

					_earnedValueCalculationMode = value;
                    
					Validate();                
                    
                    FirePropertyChanged("EarnedValueCalculationMode");
				                    
            	}
            }
        }
        
        public System.Int64? PlanningRevisionPointId
        {
            get
            {
                return _planningRevisionPointId;
            }
            set
            {
                // Nullable comparison is lifted. Null to null counts as unchanged, while null to 5
                // or 5 to null counts as a change that revalidates and notifies.
                System.Int64? oldValue = _planningRevisionPointId;
                if (oldValue != value)
                {
                    _planningRevisionPointId = value;
                
					Validate();
                    FirePropertyChanged("PlanningRevisionPointId");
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
                // Unlike the other setters, this one stores and validates the new id on every
                // assignment. Only the notification depends on the comparison below.
                EntityId oldValue =_projectId;
                _projectId = value;                
                Validate();
                // The event fires when the id goes from null to a value, or when an existing id is
                // replaced by one that EqualsIgnoreVersion does not report as equal. Assigning
                // null over null raises nothing.
                if ((oldValue == null && _projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId))) 
                {
                    FirePropertyChanged("ProjectId");
                }
            }
        }
		
		#endregion

		#region Validation
		
		protected override void Validate()
        {			            
			ValidateEarnedValueCalculationMode();
			ValidatePlanningRevisionPointId();
			ValidateProjectId();
			ValidateProjectPlanRevisionPoints();			
        }

		
		private void ValidateEarnedValueCalculationMode()
        {
            String validationError = null;			
            SetValidationError("EarnedValueCalculationMode", validationError);
        }
		
		
		private void ValidatePlanningRevisionPointId()
        {
            String validationError = null;			
            SetValidationError("PlanningRevisionPointId", validationError);
        }
		
		
		private void ValidateProjectId()
        {
            String validationError = null;			
            SetValidationError("ProjectId", validationError);
        }

		#endregion 

		#region Child view models

        public ReadOnlyObservableCollection<ProjectPlanRevisionViewModel> ProjectPlanRevisionPoints
        {
            get;
            private set;
        }

		/// <summary>
		/// If localInitialization is true, the revision view model is built here and initialised
		/// with the dialog's EntityId and this dialog as parent. Otherwise ViewModelService creates
		/// it. The result is appended to the list and returned.
		/// </summary>
		public ProjectPlanRevisionViewModel CreateItemInProjectPlanRevisionPoints(bool localInitialization)
        {
            ProjectPlanRevisionViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ProjectPlanRevisionViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
				viewModel = ViewModelService.InitViewModel<ProjectPlanRevisionViewModel>(this, 0, null);
			}

            _projectPlanRevisionPoints.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromProjectPlanRevisionPoints(ProjectPlanRevisionViewModel item)
        {
            _projectPlanRevisionPoints.Remove(item);
        }

		#endregion

		#region CopyTo / CopyFrom
		protected override void CopyFromViewData(ViewData viewData)
        {            
            var data = (EarnedValueCalculationSettingsDialogData)viewData;            
			// Each scalar goes through its setter, so validation runs once per field as the dialog
			// loads. The revision list is rebuilt last from the view data's revision entries.
			EarnedValueCalculationMode = data.EarnedValueCalculationMode;
			PlanningRevisionPointId = data.PlanningRevisionPointId;
			ProjectId = data.ProjectId;
            _projectPlanRevisionPoints.CopyFromViewDataCollection<ProjectPlanRevisionViewData>(this, data.ProjectPlanRevisionPoints);
            }

		/// <summary>
		/// Adds the revision points to the base class's children so framework walks over child view
		/// models reach them.
		/// </summary>
		protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren(); 
			list.AddRange(this._projectPlanRevisionPoints.Cast<ViewModel>());
            return list;
        }
        
        
        
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (EarnedValueCalculationSettingsDialogData)viewData;
            data.EarnedValueCalculationMode = EarnedValueCalculationMode;
            data.PlanningRevisionPointId = PlanningRevisionPointId;
            data.ProjectId = ProjectId;
            }

		#endregion

		#region Entities used

        /// <summary>
        /// A child added under "ProjectPlanRevisionPoints" must be a ProjectPlanRevisionViewModel,
        /// or the cast throws InvalidCastException. Other names go to the base class. The dialog
        /// becomes the parent in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
				case "ProjectPlanRevisionPoints": _projectPlanRevisionPoints.Add((ProjectPlanRevisionViewModel)childViewModel);break;
                
				default: base.AddChild(childViewModel, propertyName); break;
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Yields up to two ids in this order: the dialog's own EntityId, then ProjectId, each only
        /// when it is set. With only a project id set, the sequence has one element.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ProjectId != null)
            {
                yield return ProjectId;
            }
        }
        #endregion


		private void ValidateProjectPlanRevisionPoints()
        {
			// Records a null message for the revision list as a whole.
			String validationError = null;
			
            SetValidationError("ProjectPlanRevisionPoints", validationError);
        }

	}

}
