using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Text;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
	/// <summary>
	/// View model over CostCategoryViewData. The duplicate-name flag is set from outside and shown
	/// through ErrorMessage.
	/// </summary>
	[ViewModel(typeof(OrganizationBrowserViewDatas.CostCategoryViewData))]
	public class CostCategoryViewModel : ValidatingViewModel
	{
		private string _name;
		/// <summary>
		/// Model property Name
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ((_name != value))
				{
					string oldValue = _name;
					_name = value;
					Validate();
					this.FirePropertyChanged(nameof(this.Name));

				}
			}
		}
		private string _description;
		/// <summary>
		/// Model property Description
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if ((_description != value))
				{
					string oldValue = _description;
					_description = value;
					Validate();
					this.FirePropertyChanged(nameof(this.Description));

				}
			}
		}

		public CostCategoryViewModel()
		{
			// Keeps Description non-null from the start so bindings and the copy back never see
			// null.
			Description = string.Empty;
		}

		/// <summary>
		/// Calling all local validations
		/// </summary>
		protected override void Validate()
		{

			ValidateName();
			ValidateDescription();
			// Runs on every Name or Description change and sets the duplicate error from the
			// current HasDuplicateName flag.
			ValidateHasDuplicateName();
		}

		private void ValidateName()
		{

			string errorMessageName = null;
			this.SetValidationError(nameof(Name), errorMessageName);
		}


        private void ValidateDescription()
        {


            string errorMessageDescription = null;
            this.SetValidationError(nameof(Description), errorMessageDescription);
        }

        /// <summary>
        /// Copying ViewData values to the ViewModel
        /// </summary>
        /// <param name="viewData">ViewData supplying the values to copy</param>
        protected override void CopyFromViewData(ViewData viewData)
		{

			OrganizationBrowserViewDatas.CostCategoryViewData typedViewData = (OrganizationBrowserViewDatas.CostCategoryViewData)viewData;

			Name = typedViewData.Name;
			Description = typedViewData.Description;

			// View data may carry a null description; it is normalized to empty, which also
			// becomes what is written back.
			if (Description == null)
			{
				Description = string.Empty;
			}
		}

		/// <summary>
		/// Copying ViewModel values to a new ViewData instance
		/// </summary>
		/// <param name="viewData">ViewData to modify</param>
		protected override void CopyToViewData(ViewData viewData)
		{

			OrganizationBrowserViewDatas.CostCategoryViewData typedViewData = (OrganizationBrowserViewDatas.CostCategoryViewData)viewData;

			typedViewData.Name = Name;
			typedViewData.Description = Description;
		}

		/// <summary>
		/// List of entity IDs observed by the ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			{
					if (EntityId != null)
					{
						yield return EntityId;
					}
			}
		}

		/// <summary>
		/// Reports only this model's own state, without the dialog propagation that IsValid
		/// performs.
		/// </summary>
		public bool SelfAndChildrenAreValid
        {
            get { return base.IsValid; }
        }

        /// <summary>
        /// Get whether the view model and its direct children are valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Propagation happens before the base check so the result includes what the dialog
                // pushes down.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private bool _hasDuplicateName;

		/// <summary>
		/// Get the error message for all validation issues
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				// The duplicate message wins over the general one; only one message is ever
				// returned.
				bool hasDuplicateNameError = HasDuplicateName;
				bool isNotValidError = !base.IsValid;

				//Case no error
				if (!hasDuplicateNameError
					&& !isNotValidError)
				{
					return string.Empty;
				}

				StringBuilder builder = new StringBuilder();
			
				//Case duplicateName
				if (hasDuplicateNameError)
				{
					builder.Append(LocalizationService.Localize("CostCategoryEditor_Duplicate_Error").ToString());
				}
				//Case not valid
				else if (isNotValidError)
				{
					builder.Append(LocalizationService.Localize("CostCategoryEditor_Validate_Error").ToString());
				}

				return builder.ToString();
			}
		}

		/// <summary>
		/// Model property HasDuplicateName 
		/// </summary>
		public bool HasDuplicateName
		{
			get
			{
				return _hasDuplicateName;
			}
			set
			{
				if (_hasDuplicateName != value)
				{
					_hasDuplicateName = value;

					string errorMessage = null;

					if (_hasDuplicateName)
					{
						// The property name serves as a non-null error marker; the shown text
						// comes from ErrorMessage.
						errorMessage = nameof(HasDuplicateName);
					}

					this.SetValidationError(nameof(this.HasDuplicateName), errorMessage);
					// ErrorMessage is derived, so it must be raised here or the bound text would
					// go stale.
					this.FirePropertyChanged(nameof(this.ErrorMessage));
				}
			}
		}

		private void ValidateHasDuplicateName()
		{
			string errorMessage = null;
			if (_hasDuplicateName)
			{
				errorMessage = nameof(HasDuplicateName);
			}

			this.SetValidationError(nameof(this.HasDuplicateName), errorMessage);
		}

	}
}
