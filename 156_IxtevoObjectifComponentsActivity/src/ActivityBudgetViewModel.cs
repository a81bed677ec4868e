/*
 * Holds one budget entry of an activity for editing: a nullable validity range and an amount. It
 * turns that state into validation errors and a single localized message. Each setter of
 * ValidFrom, ValidTo and Budget reruns the full Validate pass before raising its own change
 * notice, so errors are current when bindings refresh. HasIntervalOverlap and IsFromDateInvalid
 * are assigned by callers rather than computed here, and each feeds the same error set under its
 * own key. CopyFromViewData and CopyToViewData move the three edited fields to and from
 * ActivityBudgetViewData, and loading goes through the setters, so it validates too.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Text;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityBudgetViewData))]
    public class ActivityBudgetViewModel : ValidatingViewModel, IBudgetViewModel
    {
        private DateTime? _validFrom;
        /// <summary>
        /// A change to either bound reruns every check, because the order of ValidFrom against
        /// ValidTo decides the error on both keys at once.
        /// </summary>
        public DateTime? ValidFrom
        {
            get
            {
                return _validFrom;
            }
            set
            {
                if (_validFrom != value)
                {
                    DateTime? oldValidFrom = _validFrom;
                    _validFrom = value;
                    Validate();
                    FirePropertyChanged("ValidFrom");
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
                if (_validTo != value)
                {
                    DateTime? oldValidTo = _validTo;
                    _validTo = value;
                    Validate();
                    FirePropertyChanged("ValidTo");
                }
            }
        }
        private double _budget;
        public double Budget
        {
            get
            {
                return _budget;
            }
            set
            {
                if (_budget != value)
                {
                    double oldBudget = _budget;
                    _budget = value;
                    Validate();
                    FirePropertyChanged("Budget");
                }
            }
        }

        public ActivityBudgetViewModel()
        {
        }
        /// <summary>
        /// Runs all six checks on each call. The two flag checks are included so that editing a
        /// date or the amount re-registers a standing overlap or from-date error instead of
        /// dropping it. ValidateValidTo runs after ValidateValidFrom, and it raises the
        /// ErrorMessage notice on every pass.
        /// </summary>
        protected override void Validate()
        {
            ValidateValidFrom();
            ValidateValidTo();
            ValidateBudget();
            ValidateProjectCurrencyUnit();
            ValidateHasIntervalOverlap();
            ValidateIsFromDateInvalid();
        }
        private void ValidateValidFrom()
        {
            string validationError = null;
            // A missing bound on either side means an open range, so no order check is made.
            // Example: ValidFrom on the 10th with ValidTo null gives no error. ValidFrom on the
            // 10th with ValidTo on the 5th puts the localized date error on both keys. Equal dates
            // pass because CompareTo returns 0.
            if (_validFrom != null && _validTo != null)
            {
                if (_validFrom.Value.CompareTo(_validTo) > 0)
                {
                    validationError = (LocalizationService.Localize("Budget_Date_Validation_Error")).ToString();
                    SetValidationError("ValidFrom", validationError);
                    FirePropertyChanged("ErrorMessage");
                }
            }

            // Runs on both paths: it clears the key when the range is in order and stores the same
            // message again when it is not.
            SetValidationError("ValidFrom", validationError);
        }
        private void ValidateValidTo()
        {
            string validationError = null;
            if (_validFrom != null && _validTo != null)
            {
                if (_validFrom.Value.CompareTo(_validTo) > 0)
                {
                    validationError = (LocalizationService.Localize("Budget_Date_Validation_Error")).ToString();
                    SetValidationError("ValidTo", validationError);
                    FirePropertyChanged("ErrorMessage");
                }
            }

            // Sets or clears the ValidTo key, then raises ErrorMessage on every call, so the
            // combined text is re-read even when no error changed.
            SetValidationError("ValidTo", validationError);
            FirePropertyChanged("ErrorMessage");
        }
        /// <summary>
        /// No rule limits the amount: any double, including zero or a negative value, leaves the
        /// Budget key without an error.
        /// </summary>
        private void ValidateBudget()
        {
            string validationError = null;

            SetValidationError("Budget", validationError);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityBudgetViewData castedViewData = (ActivityBudgetViewData)viewData;
            ValidFrom = castedViewData.ValidFrom;
            ValidTo = castedViewData.ValidTo;
            Budget = castedViewData.Budget;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityBudgetViewData castedViewData = (ActivityBudgetViewData)viewData;
            castedViewData.ValidFrom = ValidFrom;
            castedViewData.ValidTo = ValidTo;
            castedViewData.Budget = Budget;
        }

        /// <summary>
        /// Lazy iterator that yields the entity's own id only when one is assigned; without an
        /// EntityId the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        private string _projectCurrencyUnit;
        /// <summary>
        /// Changing it raises its notice without rerunning Validate; the ProjectCurrencyUnit key is
        /// only ever cleared.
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
                    FirePropertyChanged("ProjectCurrencyUnit");
                }
            }
        }

        /// <summary>
        /// A change re-registers the HasIntervalOverlap key and raises ErrorMessage; no notice is
        /// raised under the flag's own name.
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
                    FirePropertyChanged("ErrorMessage");
    }
            }
        }
        private bool _hasIntervalOverlap;

        /// <summary>
        /// Works like HasIntervalOverlap, under the IsFromDateInvalid key.
        /// </summary>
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
                    FirePropertyChanged("ErrorMessage");
}
            }
        }
        private bool _isFromDateInvalid;

        /// <summary>
        /// Runs PropagateDialogValidation before returning the base result. ErrorMessage reads
        /// base.IsValid directly and so skips that step.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Picks one message by priority: overlap first, then an invalid from date, then a general
        /// interval error. Example: with both flags true, only the overlap text is returned. With
        /// no flag set and base.IsValid false, the interval text is returned, whichever key holds
        /// the error.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                bool hasIntervalOverlap = HasIntervalOverlap;
                bool isFromDateInvalid = IsFromDateInvalid;
                bool hasValidationErrors = !base.IsValid;
                if (!hasIntervalOverlap && !hasValidationErrors && !isFromDateInvalid)
                {
                    return string.Empty;
        }

                var message = new StringBuilder();
                if (hasIntervalOverlap)
                {
                    message.Append((LocalizationService.Localize("BudgetEditor_Overlap_Error")).ToString());
    }
                else if (isFromDateInvalid)
                {
                    message.Append((LocalizationService.Localize("Budget_Date_Validation_Error")).ToString());
                }
                else if (hasValidationErrors)
                {
                    message.Append((LocalizationService.Localize("BudgetEditor_Interval_Error")).ToString());
                }

                return message.ToString();
            }
        }

        private void ValidateProjectCurrencyUnit()
        {
            string validationError = null;
            SetValidationError("ProjectCurrencyUnit", validationError);
        }

        /// <summary>
        /// The stored error text is the key name itself, not a localized message; the text users
        /// see comes from ErrorMessage.
        /// </summary>
        private void ValidateHasIntervalOverlap()
        {
            string validationError = null;
            if (_hasIntervalOverlap)
            {
                validationError = "HasIntervalOverlap";
            }

            SetValidationError("HasIntervalOverlap", validationError );
        }

        private void ValidateIsFromDateInvalid()
        {
            string validationError = null;
            if (_isFromDateInvalid)
            {
                validationError = "IsFromDateInvalid";
            }

            SetValidationError("IsFromDateInvalid", validationError);
        }
    }
}
