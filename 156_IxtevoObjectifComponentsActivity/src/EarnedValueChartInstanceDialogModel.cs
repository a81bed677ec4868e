/*
 * Backs a dialog for an earned value chart instance: a name, a planning revision point, a
 * calculation mode stored as a long with an enum view, and a context activity with its revisions
 * view model as a child. Only ValidatePlanningRevisionPointId and ValidateName produce localized
 * errors, for a zero revision point and an empty name. SetContextActivity switches the context
 * activity, resets the revision point and fetches the matching revisions view. CopyFromViewData
 * loads every value including that child and then forces validation, while CopyToViewData returns
 * only the five scalar values.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    
    [ViewModelAttribute(typeof(EarnedValueChartInstanceDialogData))]
    public class EarnedValueChartInstanceDialogModel : ValidatingViewModel
    {

        private long _planningRevisionPointId;

        private string _name;

        private long _earnedValueCalculationMode;

        private string _contextActivityName;

        private EntityId _contextActivityId;

        private ActivityRevisionsViewModel _contextActivityRevisionsView;

        private bool _isReadOnly;

        public EarnedValueChartInstanceDialogModel()
        {}
        
        /// <summary>
        /// The current version of the planning.
        /// </summary>
        public long PlanningRevisionPointId
        {
            get
            {
                return this._planningRevisionPointId;
            }

            set
            {
                if (_planningRevisionPointId != value)
                {
                    this.OnPropertyChanging("PlanningRevisionPointId");
                    this._planningRevisionPointId = value;
                    this.Validate();
                    this.FirePropertyChanged("PlanningRevisionPointId");
                }

            }
        }
        
        /// <summary>
        /// Property for property EarnedValueCalculationMode
        /// </summary>
        public long EarnedValueCalculationMode
        {
            get
            {
                return this._earnedValueCalculationMode;
            }

            set
            {
                // The enum view reads this field, so its notice goes out too, before validation
                // and before this property's own notice.
                if (_earnedValueCalculationMode != value)
                {
                    this.OnPropertyChanging("EarnedValueCalculationMode");
                    this._earnedValueCalculationMode = value;
                    this.FirePropertyChanged("EarnedValueCalculationModeAsEnum");
                    this.Validate();
                    this.FirePropertyChanged("EarnedValueCalculationMode");
                }

            }
        }
        
        /// <summary>
        /// Property for property Name
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                if (_name != value)
                {
                    this.OnPropertyChanging("Name");
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }

            }
        }
        
        /// <summary>
        /// Eight checks run on every applied change; only the revision point and name checks can
        /// set a message.
        /// </summary>
        protected override void Validate()
        {
            this.ValidatePlanningRevisionPointId();
            this.ValidateName();
            this.ValidateEarnedValueCalculationMode();
            this.ValidateEarnedValueCalculationModeAsEnum();
            this.ValidateContextActivityName();
            this.ValidateContextActivityId();
            this.ValidateContextActivityRevisionsView();
            this.ValidateIsReadOnly();
        }
        
        private void ValidatePlanningRevisionPointId()
        {
            string validationError = null;
            // Zero means no revision point has been chosen. SetContextActivity sets it on purpose,
            // so switching activities shows the SelectRevisionPoint message until one is picked.
            if (_planningRevisionPointId == 0)
            {
                validationError = LocalizationService.Localize("EarnedValueChartInstanceDialog_Validate_SelectRevisionPoint");
            }

            this.SetValidationError("PlanningRevisionPointId", validationError);
        }
        
        private void ValidateName()
        {
            string validationError = null;
            // Null and an empty string both count as missing, but a name made only of spaces
            // passes.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            this.SetValidationError("Name", validationError);
        }
        
        private void ValidateEarnedValueCalculationMode()
        {
            string validationError = null;

            this.SetValidationError("EarnedValueCalculationMode", validationError);
        }

        /// <summary>
        /// The revisions view is the only child this model adds to the base list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
			children.Add(_contextActivityRevisionsView);
            return children;
        }
        
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
	        // Stores the child straight into the field, bypassing the ContextActivityRevisionsView
	        // setter, so no validation or change notice happens here. SetParentViewModel below
	        // still links it.
	        if (propertyName == "ContextActivityRevisionsView")
	        {
		        _contextActivityRevisionsView = (ActivityRevisionsViewModel)childViewModel;
	        }
	        else
	        {
                base.AddChild(childViewModel, propertyName);
	        }

            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Quick access properties for enum EarnedValueCalculationMode
        /// </summary>
        public EarnedValueCalculationMode EarnedValueCalculationModeAsEnum
        {
            get
            {
                // Plain cast of the stored long. A value that matches no named member still casts
                // and reads back as that number.
                return (EarnedValueCalculationMode)this.EarnedValueCalculationMode;
            }

            set
            {
                // Goes through EarnedValueCalculationMode, so that setter raises both change
                // notices; the int result widens to long implicitly.
                this.EarnedValueCalculationMode = (int)value;
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (EarnedValueChartInstanceDialogData)viewData;
            PlanningRevisionPointId = data.PlanningRevisionPointId;
            Name = data.Name;
            EarnedValueCalculationMode = data.EarnedValueCalculationMode;
            ContextActivityName = data.ContextActivityName;
            ContextActivityId = data.ContextActivityId;
	        // A non-null child in the view data is turned into a view model by
	        // ViewModelFactory.GetOrCreate with this dialog as owner; a null child clears the
	        // property.
	        ContextActivityRevisionsView = (data.ContextActivityRevisionsView != null) ? ViewModelFactory.GetOrCreate<ActivityRevisionsViewModel>(this, data.ContextActivityRevisionsView) : null;
            
            // Setters skip unchanged values and therefore skip validation. For example, a fresh
            // dialog loading a null name and revision point 0 changes nothing, so without this
            // call neither error would be recorded.
            this.Validate();
        }
        
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only these five values are written back; the revisions view and IsReadOnly are not.
            var data = (EarnedValueChartInstanceDialogData)viewData;
            data.PlanningRevisionPointId = PlanningRevisionPointId;
            data.Name = Name;
            data.EarnedValueCalculationMode = EarnedValueCalculationMode;
            data.ContextActivityName = ContextActivityName;
            data.ContextActivityId = ContextActivityId;
        }
        
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes the dialog's own id and the context activity id, each only when it is
            // non-null.
            if ( EntityId != null )
            {
                yield return EntityId;
            }

            if ( ContextActivityId != null)
            {
                yield return ContextActivityId;
            }
        }
        
        private void ValidateEarnedValueCalculationModeAsEnum()
        {
            string validationError = null;

            this.SetValidationError("EarnedValueCalculationModeAsEnum", validationError);
        }
        
        /// <summary>
        /// Property for property ContextActivityName
        /// </summary>
        public string ContextActivityName
        {
            get
            {
                return this._contextActivityName;
            }

            set
            {
                if (_contextActivityName != value)
                {
                    this.OnPropertyChanging("ContextActivityName");
                    this._contextActivityName = value;
                    this.Validate();
                    this.FirePropertyChanged("ContextActivityName");
                }

            }
        }
        
        /// <summary>
        /// Property for property ContextActivityId
        /// </summary>
        public EntityId ContextActivityId
        {
            get
            {
                return this._contextActivityId;
            }

            // Same EntityId pattern as in the other models: the id is always stored and validated,
            // and a notice fires only on a null-to-id change or when EqualsIgnoreVersion reports a
            // difference.
            set
            {
                //Get oldValue for check if something is different later on.
                EntityId oldValue = this._contextActivityId;
                
                //Set new value for later call of validate
                this._contextActivityId = value;

                this.Validate();
                
                if( (oldValue == null && this._contextActivityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextActivityId)))
                {
                    this.FirePropertyChanged("ContextActivityId");
                }
            }
        }
        
        private void ValidateContextActivityName()
        {
            string validationError = null;

            this.SetValidationError("ContextActivityName", validationError);
        }
        
        private void ValidateContextActivityId()
        {
            string validationError = null;

            this.SetValidationError("ContextActivityId", validationError);
        }
        
        /// <summary>
        /// The revisions view for the parent activity.
        /// </summary>
        public ActivityRevisionsViewModel ContextActivityRevisionsView
        {
            get
            {
                return this._contextActivityRevisionsView;
            }

            set
            {
                // Compares by reference. A non-null view gets this dialog as parent before
                // validation and the notice; null skips the parent call. No OnPropertyChanging is
                // raised here.
                if (this._contextActivityRevisionsView != value)
                {
                    this._contextActivityRevisionsView = value;
                    if (this._contextActivityRevisionsView != null)
                    {
                        this._contextActivityRevisionsView.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("ContextActivityRevisionsView");
                }

            }
        }
        
        private void ValidateContextActivityRevisionsView()
        {
            string validationError = null;

			this.SetValidationError("ContextActivityRevisionsView", validationError);
        }

		/// <summary>
		/// Sets the Context activity.
		/// </summary>
		/// <param name="entityId">The entity id of the context activity.</param>
		/// <param name="activityName">The name of the context activity.</param>
		internal void SetContextActivity(EntityId entityId, string activityName)
		{
			// Order matters: the id, then the name, then a zero revision point, each set through
			// its setter with its own validation and notice.
			ContextActivityId = entityId;
			ContextActivityName = activityName;
			PlanningRevisionPointId = 0;

            // When entityId is null, the previous revisions view stays in place.
            if ( ContextActivityId != null )
            {
                // The query is keyed by the activity id, and the setter then parents the result to
                // this dialog.
                ContextActivityRevisionsView = ViewModelService.QueryViewModel<ActivityRevisionsViewModel>(ContextActivityId);
            }
		}
        
       	/// <summary>
		/// Property for property IsReadOnly
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return this._isReadOnly;
			}

			set
			{
				// A change only raises the notice; the read-only state is neither validated nor
				// copied to the view data.
				if (this._isReadOnly != value)
				{
					this._isReadOnly = value;
					this.FirePropertyChanged("IsReadOnly");
				}

			}
		}
        private void ValidateIsReadOnly()
        {
            string validationError = null;

            this.SetValidationError("IsReadOnly", validationError);
        }

    }
}
