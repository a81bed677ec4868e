/*
 * Holds one budget amount with an optional validity range, and turns its state into validation
 * errors and a single display message. Changing Budget, ValidFrom or ValidTo reruns the full
 * Validate pass. The flags IsFromDateInvalid and HasIntervalOverlap rerun only their own check,
 * and they also announce ErrorMessage, because that text is computed from them on every read.
 * CopyFromViewData and CopyToViewData exchange only the amount and the two dates with the view
 * data.
 */
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using IBudgetViewModel = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.IBudgetViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// Represents a defined part of a budget of an <see cref="ValueStreamViewModel"/>.
	/// </summary>
	[ViewModel( typeof( BackstageViewDatas::ValueStreamBudgetViewData ) )]
	public partial class ValueStreamBudgetViewModel : ValidatingViewModel, IBudgetViewModel
    {
        private double _budget;
        public double Budget
        {
            get
            {
                return _budget;
            }
            set
            {
                // The equality check keeps a repeated assignment of the same amount from
                // revalidating or raising a notification.
                if( _budget != value )
                {
                    _budget = value;
					// Validation runs before the notification, so listeners reacting to Budget
					// already see the updated errors.
					Validate();
					FirePropertyChanged( "Budget" );
				}
            }
        }

        private DateTime? _validFrom;
        public DateTime? ValidFrom
        {
            get
            {
                return _validFrom;
            }
            set
            {
                if( _validFrom != value )
                {
                    _validFrom = value;
                    Validate();
                    FirePropertyChanged( "ValidFrom" );
				}
            }
        }

        private DateTime? _validTo;
        public DateTime? ValidTo
        {
            get
            {
                return _validTo;
            }
            set
            {
                if( _validTo != value )
                {
                    _validTo = value;
                    Validate();
                    FirePropertyChanged( "ValidTo" );
				}
            }
        }

        private bool _isFromDateInvalid;
        public bool IsFromDateInvalid
        {
            get
            {
                return _isFromDateInvalid;
            }
            set
            {
                if( _isFromDateInvalid != value )
                {
                    _isFromDateInvalid = value;
                    // Only this flag's own check runs here, not the full Validate pass, so the
                    // date order errors stay as they are.
                    ValidateIsFromDateInvalid();
                    FirePropertyChanged( "IsFromDateInvalid" );
                    // ErrorMessage has no backing field and is recomputed from this flag, so it is
                    // announced as well.
                    FirePropertyChanged( "ErrorMessage" );
				}
            }
        }

        private bool _hasIntervalOverlap;
        public bool HasIntervalOverlap
        {
            get
            {
                return _hasIntervalOverlap;
            }
            set
            {
                if( _hasIntervalOverlap != value )
                {
                    _hasIntervalOverlap = value;
                    // Same pattern as IsFromDateInvalid: only the overlap check reruns, and
                    // ErrorMessage is announced because its text depends on the flag.
                    ValidateHasIntervalOverlap();
                    FirePropertyChanged( "HasIntervalOverlap" );
                    FirePropertyChanged( "ErrorMessage" );
				}
            }
        }

        private string _projectCurrencyUnit;
        public string ProjectCurrencyUnit
        {
            get
            {
                return _projectCurrencyUnit;
            }
            set
            {
                if( _projectCurrencyUnit != value )
                {
                    _projectCurrencyUnit = value;
					// The currency unit runs no validation on change.
					FirePropertyChanged( "ProjectCurrencyUnit" );
				}
            }
        }

        /// <summary>
        /// Returns at most one localized message, chosen by priority: overlap first, then the date
        /// flag, then any other validation error; with none of these it is empty. Example: with
        /// HasIntervalOverlap and IsFromDateInvalid both true, only the overlap text is returned.
        /// </summary>
        public string ErrorMessage
        {
            get 
            {
                bool intervalOverlap = HasIntervalOverlap;
                // isValid holds true when IsValid is false; the last branch below uses it in that
                // sense.
                bool isValid = IsValid == false;
                bool isInvalidDate = IsFromDateInvalid;

                if ( !intervalOverlap && !isValid && !isInvalidDate )
                    return String.Empty;

                var errorMessage = new StringBuilder();
                if (intervalOverlap)
                {
                    errorMessage.Append(LocalizationService.Localize("BudgetEditor_Overlap_Error").ToString());
                }
                else if (isInvalidDate) 
                {
                    errorMessage.Append(LocalizationService.Localize("Budget_Date_Validation_Error").ToString());
                }
                else if (isValid)
                {
                     errorMessage.Append(LocalizationService.Localize("BudgetEditor_Interval_Error").ToString());
                }
                return errorMessage.ToString();
            }
        }

        public ValueStreamBudgetViewModel()
		{
		}

		/// <summary>
		/// Validates the property values.
		/// </summary>
		protected override void Validate()
		{
			// Each check writes or clears its own property's error; the Budget and
			// ProjectCurrencyUnit checks always clear, so only the date order and the two flags
			// can leave an error behind.
			ValidateBudget();
			ValidateValidFrom();
			ValidateValidTo();
			ValidateIsFromDateInvalid();
			ValidateHasIntervalOverlap();
			ValidateProjectCurrencyUnit();
		}

		private void ValidateBudget()
		{
			string errorMessage = null;
			SetValidationError( "Budget", errorMessage );
		}

		/// <summary>
		/// Flags ValidFrom when both dates are set and ValidFrom is later than ValidTo; if either
		/// date is missing, no comparison happens and the error is cleared. Example: ValidFrom one
		/// day after ValidTo makes CompareTo return a value greater than zero and sets the
		/// localized date error.
		/// </summary>
		private void ValidateValidFrom()
		{
			string errorMessage = null;

            if (_validFrom.HasValue && _validTo.HasValue)
            {
                if (_validFrom.Value.CompareTo(_validTo) > 0)
                {
                    errorMessage = LocalizationService.Localize("Budget_Date_Validation_Error").ToString();
                    SetValidationError("ValidFrom", errorMessage);
                    FirePropertyChanged("ErrorMessage");
                }
            }

			// errorMessage still holds the text from the branch above, so this call either repeats
			// that error or clears it when the dates are in order.
			SetValidationError( "ValidFrom", errorMessage );
		}

		private void ValidateValidTo()
		{
			string errorMessage = null;
            
            if (_validFrom.HasValue && _validTo.HasValue)
            {
                if (_validFrom.Value.CompareTo(_validTo) > 0)
                {
                    errorMessage = LocalizationService.Localize("Budget_Date_Validation_Error").ToString();
                    SetValidationError("ValidTo", errorMessage);
                    FirePropertyChanged("ErrorMessage");
                }
            }

			SetValidationError( "ValidTo", errorMessage );
			// ErrorMessage is announced after every run, inverted range or not, so a corrected
			// range also refreshes the shown text.
			FirePropertyChanged( "ErrorMessage" );
		}

		/// <summary>
		/// The stored error is the property name rather than display text; the readable text comes
		/// from ErrorMessage.
		/// </summary>
		private void ValidateHasIntervalOverlap()
		{
			string errorMessage = null;
			if (_hasIntervalOverlap)
			{
				errorMessage = "HasIntervalOverlap";
			}
			SetValidationError("HasIntervalOverlap", errorMessage);
		}

		private void ValidateIsFromDateInvalid()
		{
			string errorMessage = null;
			if (_isFromDateInvalid)
			{
				errorMessage = "IsFromDateInvalid";
			}
			SetValidationError("IsFromDateInvalid", errorMessage);
		}

		/// <summary>
		/// Each assignment goes through the public setter, so every changed value reruns Validate
		/// and notifies. ValidFrom is assigned before ValidTo, so the intermediate check may
		/// compare the new start with the old end; the check after ValidTo settles the result.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			BackstageViewDatas::ValueStreamBudgetViewData data = (BackstageViewDatas::ValueStreamBudgetViewData)viewData;

			this.Budget = data.Budget;
			this.ValidFrom = data.ValidFrom;
			this.ValidTo = data.ValidTo;
		}

		/// <summary>
		/// Only Budget, ValidFrom and ValidTo are written back; the two flags and
		/// ProjectCurrencyUnit are not part of this exchange.
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			BackstageViewDatas::ValueStreamBudgetViewData data = (BackstageViewDatas::ValueStreamBudgetViewData)viewData;

			data.Budget = this.Budget;
			data.ValidFrom = this.ValidFrom;
			data.ValidTo = this.ValidTo;
		}

		/// <summary>
		/// Yields this view model's EntityId when it has one, otherwise nothing.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ( this.EntityId != null )
			{
				yield return this.EntityId;
			}
		}

		private void ValidateProjectCurrencyUnit()
		{
			string errorMessage = null;
			SetValidationError( "ProjectCurrencyUnit", errorMessage );
		}
	}
}
