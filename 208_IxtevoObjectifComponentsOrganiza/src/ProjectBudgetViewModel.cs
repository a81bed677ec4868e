using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using System.Linq.Expressions;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
	/// <summary>
	/// Editable budget row. Overlap and invalid-from-date flags are set from outside; the from/to
	/// ordering is checked here.
	/// </summary>
	[ViewModel(typeof(OrganizationBrowserViewDatas.ProjectBudgetViewData))]
	public class ProjectBudgetViewModel : ValidatingViewModel, IBudgetViewModel
	{
		private double _budget;
		/// <summary>
		/// Model property Budget
		/// </summary>
		public double Budget
		{
			get
			{
				return _budget;
			}
			set
			{
				if ((_budget != value))
				{
					double oldValue = _budget;
					_budget = value;
					Validate();
					this.FirePropertyChanged(nameof(this.Budget));

				}
			}
		}
		private DateTime? _validFrom;
		/// <summary>
		/// Model property ValidFrom
		/// </summary>
		public DateTime? ValidFrom
		{
			get
			{
				return _validFrom;
			}
			set
			{
				if ((_validFrom != value))
				{
					DateTime? oldValue = _validFrom;
					_validFrom = value;
					Validate();
					this.FirePropertyChanged(nameof(this.ValidFrom));

				}
			}
		}
		private DateTime? _validTo;
		/// <summary>
		/// Model property ValidTo
		/// </summary>
		public DateTime? ValidTo
		{
			get
			{
				return _validTo;
			}
			set
			{
				if ((_validTo != value))
				{
					DateTime? oldValue = _validTo;
					_validTo = value;
					Validate();
					this.FirePropertyChanged(nameof(this.ValidTo));

				}
			}
		}

        /// <summary>
        /// Indicates if there is at least one overlap with another budget entry.
        /// </summary>
		private bool _hasIntervalOverlap;
        /// <summary>
        /// Setting this raises ErrorMessage as well, since that text depends on it.
        /// </summary>
        public bool HasIntervalOverlap
        {
            get
            {
                return _hasIntervalOverlap;
            }
            set
            {
                if (_hasIntervalOverlap != value)
                {
					_hasIntervalOverlap = value;
                    ValidateHasIntervalOverlap();
                    this.FirePropertyChanged(nameof(this.HasIntervalOverlap));

                    // We also need to update the ErrorMessage because it makes use of the HasIntervalOverlap property
                    FirePropertyChanged(nameof(ErrorMessage));
                }
            }
        }

		/// <summary>
		/// Indicates if the budget from date has no valid value.
		/// </summary>
		private bool _isFromDateInvalid;
		public bool IsFromDateInvalid
		{
			get
			{
				return _isFromDateInvalid;
			}
			set
			{
				if (_isFromDateInvalid != value)
				{
					_isFromDateInvalid = value;
					ValidateIsFromDateInvalid();
					this.FirePropertyChanged(nameof(this.IsFromDateInvalid));

					// We also need to update the ErrorMessage because it makes use of the IsFromDateInvalid property
					FirePropertyChanged(nameof(ErrorMessage));
				}
			}
		}

        private string _projectCurrencyUnit;
        /// <summary>
        /// The currency symbol / unit of the project that the budget belongs to
        /// </summary>
        public string ProjectCurrencyUnit
        {
            get
            {
                return _projectCurrencyUnit;
            }

            set
            {
                if (_projectCurrencyUnit != value)
                {
                    _projectCurrencyUnit = value;

                    this.FirePropertyChanged(nameof(this.ProjectCurrencyUnit));
                }
            }
        }

		/// <summary>
		/// Get the error message that may jointly refer to the HasIntervalOverlap flag and local validation messages
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				bool errorAreaOverlap = this.HasIntervalOverlap;
				// Any local validation error counts here, including the overlap and from-date
				// markers, yet the branch order below picks the text.
				bool errorToDateIsLower = !base.IsValid;
				bool errorValidFromNull = IsFromDateInvalid;

				if (!errorAreaOverlap
					&& !errorToDateIsLower
					&& !errorValidFromNull)
				{
					return string.Empty;
				}

				StringBuilder builderT = new StringBuilder();

				//Case interval overlap
				if (errorAreaOverlap)
				{
					builderT.Append(LocalizationService.Localize("BudgetEditor_Overlap_Error").ToString());
				}
				//Case valid from / budget from date not valid
				else if (errorValidFromNull)
				{
					builderT.Append(LocalizationService.Localize("Budget_Date_Validation_Error").ToString());
				}
				//Case valid to is smaller then from to
				else if (errorToDateIsLower)
				{
					builderT.Append(LocalizationService.Localize("BudgetEditor_Interval_Error").ToString());
				}

				return builderT.ToString();
			}
		}

		public ProjectBudgetViewModel()
		{
			
		}

		/// <summary>
		/// Calling all local validations
		/// </summary>
		protected override void Validate()
		{

			ValidateBudget();
			ValidateValidFrom();
			ValidateValidTo();
			ValidateHasIntervalOverlap();
			ValidateIsFromDateInvalid();
            ValidateProjectCurrencyUnit();
		}

		private void ValidateBudget()
		{

			string errorMessageBudget = null;
			this.SetValidationError(nameof(this.Budget), errorMessageBudget);
		}
		private void ValidateValidFrom()
		{

			string errorMessageValidFrom = null;
			// A missing bound is not an ordering error; e.g. from = 1 Mar, to = null passes.
			if (_validFrom.HasValue && _validTo.HasValue)
			{
				// CompareTo with a nullable argument boxes it; both have values here, so it is a
				// plain date compare. Equal dates pass.
				if (_validFrom.Value.CompareTo(_validTo) > 0)
				{
					errorMessageValidFrom = LocalizationService.Localize("Budget_Date_Validation_Error").ToString();
					// The error set here is then set again by the final call below with the same
					// message; the only extra effect is the ErrorMessage notification.
					this.SetValidationError(nameof(this.ValidFrom), errorMessageValidFrom);
					FirePropertyChanged(nameof(ErrorMessage));
				}
			}
			this.SetValidationError(nameof(this.ValidFrom), errorMessageValidFrom);
		}
		private void ValidateValidTo()
		{

			string errorMessageValidTo = null;
			if (_validFrom.HasValue && _validTo.HasValue)
			{
				if (_validFrom.Value.CompareTo(_validTo) > 0)
				{
					// Both ends get the same error, so editing either date clears the ordering
					// error on both through Validate.
					errorMessageValidTo = LocalizationService.Localize("Budget_Date_Validation_Error").ToString();
					SetValidationError(nameof(ValidTo), errorMessageValidTo);
					FirePropertyChanged(nameof(ErrorMessage));
				}
			}
			this.SetValidationError(nameof(this.ValidTo), errorMessageValidTo);
			FirePropertyChanged(nameof(ErrorMessage));
		}
        private void ValidateHasIntervalOverlap()
        {
            string errorMessageHasIntervalOverlap = null;

            if (_hasIntervalOverlap)
            {
                // The name acts as a marker only; ErrorMessage supplies the shown text.
                errorMessageHasIntervalOverlap = nameof(HasIntervalOverlap);
            }

            SetValidationError(nameof(HasIntervalOverlap), errorMessageHasIntervalOverlap);
        }

		private void ValidateIsFromDateInvalid()
		{
			string errorMessageIsFromDateInvalid = null;

			if (_isFromDateInvalid)
			{
				errorMessageIsFromDateInvalid = nameof(IsFromDateInvalid);
			}

			SetValidationError(nameof(IsFromDateInvalid), errorMessageIsFromDateInvalid);
		}

		/// <summary>
		/// Copying ViewData values to the ViewModel
		/// </summary>
		/// <param name="viewData">ViewData supplying the values to copy</param>
		protected override void CopyFromViewData(ViewData viewData)
		{

			OrganizationBrowserViewDatas.ProjectBudgetViewData typedViewData = (OrganizationBrowserViewDatas.ProjectBudgetViewData)viewData;

			// Each setter validates on its own, so after setting ValidFrom alone the check may
			// still compare against the previous ValidTo until the next line runs.
			Budget = typedViewData.Budget;
			ValidFrom = typedViewData.ValidFrom;
			ValidTo = typedViewData.ValidTo;
		}

		/// <summary>
		/// Copying ViewModel values to a new ViewData instance
		/// </summary>
		/// <param name="viewData">ViewData to modify</param>
		protected override void CopyToViewData(ViewData viewData)
		{

			OrganizationBrowserViewDatas.ProjectBudgetViewData typedViewData = (OrganizationBrowserViewDatas.ProjectBudgetViewData)viewData;

			typedViewData.Budget = Budget;
			typedViewData.ValidFrom = ValidFrom;
			typedViewData.ValidTo = ValidTo;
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

        private void ValidateProjectCurrencyUnit()
        {
            string errorMessageProjectCurrencyUnit = null;

            this.SetValidationError(nameof(ProjectCurrencyUnit), errorMessageProjectCurrencyUnit);
        }
    }
}
